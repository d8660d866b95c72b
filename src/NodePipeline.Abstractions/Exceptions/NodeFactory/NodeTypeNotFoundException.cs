/*
 * Derives from Exception directly, so unlike PipelineException subclasses it has no PipelineId.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeTypeNotFoundException(string nodeType)
    : Exception(nameof(NodeTypeNotFoundException))
{
    public string NodeType { get; } = nodeType;
}
