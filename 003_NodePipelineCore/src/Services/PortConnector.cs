/*
 * Binds the target field to the source; Connect invokes it through reflection.
 */
using NodePipeline.Core.Abstractions;

namespace NodePipeline.Core.Services;

public static class PortConnector
{
    public static void Connect<T>(INodeField<T> from, INodeField<T> to) => to.BindTo(from);
}
