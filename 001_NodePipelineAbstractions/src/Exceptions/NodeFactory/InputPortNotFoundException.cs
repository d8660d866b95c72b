/*
 * Exception for an input port that cannot be found on a given node.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class InputPortNotFoundException : PipelineException
{
    public string PortName { get; }
    public string NodeId { get; }
    public string NodeType { get; }
}
