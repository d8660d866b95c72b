/*
 * Exception for an input port whose connected output node id cannot be found.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class OutputPortNodeNotFoundException : PipelineException
{
    public string InputPortNodeId { get; }
    public string OutputPortNodeId { get; }
}
