/*
 * Declares a class that implements the IFileNameProvider interface from the nodes namespace.
 */
using NodePipeline.Application.Nodes;

namespace NodePipeline.Application
{
    public class FileNameProvider : IFileNameProvider
    {
    }
}
