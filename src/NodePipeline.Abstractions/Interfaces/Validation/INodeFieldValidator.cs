/*
 * The generic interface checks one typed field, while the empty non-generic base lets validators
 * of any type be held together.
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
