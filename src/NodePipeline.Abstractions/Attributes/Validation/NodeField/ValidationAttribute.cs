/*
 * Wraps a typed field validator as an attribute. Validate first checks that the value is a node
 * field of the matching type, then runs the validator and keeps its result, so that ErrorMessage
 * can report the message of the last run.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;
using System.Diagnostics;

namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class ValidationAttribute<T> : ValidationAttributeBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly INodeFieldValidator<T> _validator;

    private NodeFieldValidationResult? _validationResult;

    public ValidationAttribute(INodeFieldValidator<T> validator)
    {
        _validator = validator;
        _validationResult = null;
    }

    public override ValidationResult Validate(object value)
    {
        // A null, or a field of another element type, yields an error without calling the
        // validator and leaves the kept result unchanged.
        if (value is not INodeField<T> nodeField) return ValidationResult.HasErrors;

        _validationResult = _validator.Validate(nodeField);
        return _validationResult.Result;
    }

    /// <summary>
    /// Stays empty until a validation has run; then holds the message of the last result.
    /// </summary>
    public override string ErrorMessage => _validationResult?.ErrorMessage ?? string.Empty;
}
