/*
 * Pipeline exception carrying both ends of a connection: the input port with its node type and id,
 * and the output port with its own node type and id. The class name is used as the base message.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class PortsTypeMismatchException
(
    string pipelineId,
    string inputPortName,
    string nodeType,
    string nodeId,
    string outputPortName,
    string outputPortNodeType,
    string outputPortNodeId
) : PipelineException(pipelineId, nameof(PortsTypeMismatchException))
{
    /// <summary>
    /// Values with an OutputPort prefix describe the output side; the unprefixed NodeType and
    /// NodeId belong to the input port's node.
    /// </summary>
    public string InputPortName      { get; } = inputPortName;
    public string NodeType           { get; } = nodeType;
    public string NodeId             { get; } = nodeId;
    public string OutputPortName     { get; } = outputPortName;
    public string OutputPortNodeType { get; } = outputPortNodeType;
    public string OutputPortNodeId   { get; } = outputPortNodeId;
}
