/*
 * Exception for a node, by type and id, that needs a factory to be initialized.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeCanNotBeInitializedWithoutFactoryException : PipelineException
{
    public string NodeType { get; }
    public string NodeId { get; }
}
