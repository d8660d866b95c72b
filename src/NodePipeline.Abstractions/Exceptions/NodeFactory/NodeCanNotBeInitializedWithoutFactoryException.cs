/*
 * Pipeline exception recording a node's type and id; the message passed to the base is the class
 * name rather than descriptive text.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeCanNotBeInitializedWithoutFactoryException(string pipelineId, string nodeType, string nodeId)
    : PipelineException(pipelineId, nameof(NodeCanNotBeInitializedWithoutFactoryException))
{
    public string NodeType { get; } = nodeType;
    public string NodeId   { get; } = nodeId;
}
