/*
 * Exception for an output port name missing on the referenced output node, carrying both the
 * output and input node ids.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class OutputPortNotFoundException : PipelineException
{
    public string OutputPortName { get; }
    public string OutputPortNodeId { get; }
    public string InputPortNodeId { get; }
}
