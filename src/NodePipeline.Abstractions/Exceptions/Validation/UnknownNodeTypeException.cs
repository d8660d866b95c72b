/*
 * Three plain exceptions, none with a PipelineId, each using its own class name as its message.
 * One reports an unknown node type with a node id, and two report validator types that could not
 * be found.
 */
namespace NodePipeline.Abstractions.Exceptions.Validation;

public class UnknownNodeTypeException(string nodeType, string nodeId)
    : Exception(nameof(UnknownNodeTypeException))
{
    public string NodeType { get; } = nodeType;
    public string NodeId   { get; } = nodeId;
}

/// <summary>
/// Carries the field validator type as a string, not as a Type.
/// </summary>
public class UserDefinedNodeFieldValidatorNotFoundException(string validatorType)
    : Exception(nameof(UserDefinedNodeFieldValidatorNotFoundException))
{
    public string ValidatorType { get; } = validatorType;
}

/// <summary>
/// Carries the node-level validator type as a string, not as a Type.
/// </summary>
public class UserDefinedNodeValidatorNotFoundException(string validatorType)
    : Exception(nameof(UserDefinedNodeValidatorNotFoundException))
{
    public string ValidatorType { get; } = validatorType;
}
