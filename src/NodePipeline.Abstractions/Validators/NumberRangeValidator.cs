namespace NodePipeline.Abstractions.Validators;

using System.Numerics;
using Interfaces;
using Interfaces.Nodes;
using Interfaces.Validation;

/// <summary>
/// Numeric field validator constrained to INumber types; it keeps min and max bounds. Bounds are
/// inclusive, and a null bound leaves that side open.
/// </summary>
public sealed class NumberRangeValidator<T>(IPipelineLocalizationProvider localizer, T? min = null, T? max = null) : NodeFieldValidatorBase<T>(localizer)
    where T : struct, INumber<T>
{
    private readonly T? _min = min;
    private readonly T? _max = max;

    public override NodeFieldValidationResult Validate(INodeField<T> nodeField) => Validate(nodeField.Value);

    /// <summary>
    /// A nullable field passes while it holds null; a value is checked against the bounds.
    /// </summary>
    public NodeFieldValidationResult Validate(INodeField<T?> nodeField)
        => HasValue(nodeField.Value, out var value) ? Validate(value) : SuccessResult;

    private NodeFieldValidationResult Validate(T value)
    {
        // The minimum is checked first, so a value below min is reported as such even if it also
        // breaks max.
        if (_min is not null && value < _min)
            return new(ValidationResult.HasErrors, _localizer.GetLocalizedString(Constants.ValidationResults.NodeValidation.NumberRangeMinError, _culture, _min));

        if (_max is not null && value > _max)
            return new(ValidationResult.HasErrors, _localizer.GetLocalizedString(Constants.ValidationResults.NodeValidation.NumberRangeMaxError, _culture, _max));

        return SuccessResult;
    }

    /// <summary>
    /// Reports whether the input is non-null and hands it back; on null the out value is the type's
    /// default.
    /// </summary>
    private static bool HasValue(T? input, out T value)
    {
        if (input is not null)
        {
            value = input.Value;
            return true;
        }

        value = default!;
        return false;
    }
}
