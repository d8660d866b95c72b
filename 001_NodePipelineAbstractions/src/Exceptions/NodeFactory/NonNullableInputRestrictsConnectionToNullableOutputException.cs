/*
 * Exception for a non-nullable input port connected to a nullable output port, naming both ports,
 * the input node's type and id, and the output node's id.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NonNullableInputRestrictsConnectionToNullableOutputException : PipelineException
{
    public string InputPortName { get; }
    public string NodeType { get; }
    public string NodeId { get; }
    public string OutputPortName { get; }
    public string OutputPortNodeId { get; }
}
