/*
 * Binds the target field so that it reads and writes through the source field.
 */
using NodePipeline.Core.Abstractions;

namespace NodePipeline.Core.Services;

public static class PortConnector
{
    public static void Connect<T>(INodeField<T> from, INodeField<T> to)
    {
        to.BindTo(from);
    }
}
