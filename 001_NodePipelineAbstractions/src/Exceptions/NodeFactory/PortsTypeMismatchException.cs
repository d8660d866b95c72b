/*
 * Exception for connected input and output ports whose types do not match, naming each port
 * together with its node type and node id.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class PortsTypeMismatchException : PipelineException
{
    public string InputPortName { get; }
    public string NodeType { get; }
    public string NodeId { get; }
    public string OutputPortName { get; }
    public string OutputPortNodeType { get; }
    public string OutputPortNodeId { get; }
}
