/*
 * Declares a class that implements the IFileImageProvider interface from the nodes namespace.
 */
using NodePipeline.Application.Nodes;

namespace NodePipeline.Application
{
    public class FileImageProvider : IFileImageProvider
    {
    }
}
