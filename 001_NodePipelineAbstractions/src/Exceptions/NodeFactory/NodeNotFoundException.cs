/*
 * Exception for a node, by type and id, that cannot be found.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeNotFoundException : PipelineException
{
    public string NodeType { get; }
    public string NodeId { get; }
}
