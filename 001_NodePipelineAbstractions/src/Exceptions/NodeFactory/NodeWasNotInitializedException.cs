namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

/// <summary>
/// Exception for a node, by type and id, that was used before being initialized.
/// </summary>
public class NodeWasNotInitializedException : PipelineException
{
    public string NodeType { get; }
    public string NodeId { get; }
}
