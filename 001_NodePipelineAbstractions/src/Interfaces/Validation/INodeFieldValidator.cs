/*
 * Typed contract that validates one node field; the empty non-generic interface lets validators of
 * any T be referred to through one type.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Abstractions.Interfaces.Validation;

public interface INodeFieldValidator<T> : INodeFieldValidator
{
    NodeFieldValidationResult Validate(INodeField<T> nodeField);
}

public interface INodeFieldValidator
{
}
