/*
 * Exception for an input port lacking a required connection, identified by port name, node id and
 * node type.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class InputPortHasNoRequiredConnectionException : PipelineException
{
    public string PortName { get; }
    public string NodeId { get; }
    public string NodeType { get; }
}
