/*
 * Pipeline exception for a parameter missing from a node type, with two constructors. The full
 * form takes pipeline and node ids, and the short form takes only the parameter name and node
 * type. Each form passes its own message constant to the base.
 */
namespace NodePipeline.Abstractions.Exceptions.NodeFactory;

public class NodeParameterNotFoundException : PipelineException
{
    public string ParameterName { get; private init; }
    public string NodeType    { get; private init; }
    public string NodeId      { get; private init; }

    /// <summary>
    /// Full form; unlike most exceptions here, its message comes from a constant rather than from
    /// the class name.
    /// </summary>
    public NodeParameterNotFoundException(string pipelineId, string parameterName, string nodeType, string nodeId)
        : base(pipelineId, Constants.Exceptions.NodeFactory.NodeParameterNotFoundException)
    {
        ParameterName = parameterName;
        NodeType    = nodeType;
        NodeId      = nodeId;
    }

    // For cases where there's no valid pipelineId or nodeId yet.
    public NodeParameterNotFoundException(string parameterName, string nodeType)
        : base(string.Empty, Constants.Exceptions.NodeFactory.NodeParameterNotFoundExceptionShort)
    {
        // In this form NodeId is never assigned and reads as null, and PipelineId is the empty
        // string.
        ParameterName = parameterName;
        NodeType    = nodeType;
    }
}
