/*
 * Pipeline exception naming the output node id and the input node id of a connection; note that
 * the constructor takes the output id first.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class OutputPortNodeNotFoundException
(
    string pipelineId,
    string outputPortNodeId,
    string inputPortNodeId
) : PipelineException(pipelineId, nameof(OutputPortNodeNotFoundException))
{
    public string InputPortNodeId  { get; } = inputPortNodeId;
    public string OutputPortNodeId { get; } = outputPortNodeId;
}
