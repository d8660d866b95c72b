/*
 * Pipeline exception carrying a node's type and id, with the class name as its base message.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeWasNotInitializedException(string pipelineId, string nodeType, string nodeId)
    : PipelineException(pipelineId, nameof(NodeWasNotInitializedException))
{
    public string NodeType { get; } = nodeType;
    public string NodeId   { get; } = nodeId;
}
