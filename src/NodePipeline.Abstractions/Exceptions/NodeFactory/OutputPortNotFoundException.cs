/*
 * Pipeline exception naming an output port by name and node id, plus the id of the input node it
 * was connected to; the base message is the class name.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class OutputPortNotFoundException
(
    string pipelineId,
    string outputPortName,
    string outputPortNodeId,
    string inputPortNodeId
) : PipelineException(pipelineId, nameof(OutputPortNotFoundException))
{
    public string OutputPortName   { get; } = outputPortName;
    public string OutputPortNodeId { get; } = outputPortNodeId;
    public string InputPortNodeId  { get; } = inputPortNodeId;
}
