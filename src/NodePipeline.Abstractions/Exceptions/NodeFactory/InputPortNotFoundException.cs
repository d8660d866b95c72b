/*
 * Pipeline exception naming an input port that could not be found, with its node id and type; the
 * base message is the class name.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class InputPortNotFoundException
(
    string pipelineId,
    string portName,
    string nodeId,
    string nodeType
) : PipelineException(pipelineId, nameof(InputPortNotFoundException))
{
    public string PortName { get; } = portName;
    public string NodeId   { get; } = nodeId;
    public string NodeType { get; } = nodeType;
}
