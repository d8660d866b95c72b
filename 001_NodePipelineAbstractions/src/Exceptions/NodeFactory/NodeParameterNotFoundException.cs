/*
 * Exception for a named parameter that is missing on a node given by type and id.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeParameterNotFoundException : PipelineException
{
    public string ParameterName { get; }
    public string NodeType { get; }
    public string NodeId { get; }
}
