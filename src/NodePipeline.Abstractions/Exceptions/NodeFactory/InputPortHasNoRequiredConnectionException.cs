/*
 * Pipeline exception naming an input port together with its node id and node type; the message
 * handed to the base is just the class name.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class InputPortHasNoRequiredConnectionException
(
    string pipelineId,
    string portName,
    string nodeId,
    string nodeType
) : PipelineException(pipelineId, nameof(InputPortHasNoRequiredConnectionException))
{
    public string PortName { get; } = portName;
    public string NodeId   { get; } = nodeId;
    public string NodeType { get; } = nodeType;
}
