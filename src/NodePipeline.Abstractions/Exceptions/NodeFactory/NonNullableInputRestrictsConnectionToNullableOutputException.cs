/*
 * Pipeline exception describing a rejected connection from an output port on one node to an input
 * port on another. It holds both port names, both node ids, and the input node's type, and uses
 * the class name as its base message.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NonNullableInputRestrictsConnectionToNullableOutputException : PipelineException
{
    /// <summary>
    /// Parameter order (nodeId, nodeType, input port, output port, output node id) differs from the
    /// order of the assignments below, so callers must follow this parameter list.
    /// </summary>
    public NonNullableInputRestrictsConnectionToNullableOutputException(
        string pipelineId,
        string nodeId,
        string nodeType,
        string inputPortName,
        string outputPortName,
        string outputPortNodeId
    ) : base(pipelineId, nameof(NonNullableInputRestrictsConnectionToNullableOutputException))
    {
        InputPortName    = inputPortName;
        NodeType         = nodeType;
        OutputPortName   = outputPortName;
        OutputPortNodeId = outputPortNodeId;
        NodeId           = nodeId;
    }

    /// <summary>
    /// Private init setters let these values be set only during construction.
    /// </summary>
    public string InputPortName    { get; private init; }
    public string NodeType         { get; private init; }
    public string OutputPortName   { get; private init; }
    public string OutputPortNodeId { get; private init; }
    public string NodeId           { get; private init; }
}
