/*
 * Exception for an unknown node type; it derives from Exception, not PipelineException.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeTypeNotFoundException : Exception
{
    public string NodeType { get; }
}
