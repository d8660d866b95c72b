/*
 * Checks a string field's length against optional inclusive bounds. When both bounds are set it
 * reports a single range message; otherwise it reports a minimum-only or maximum-only message.
 */
namespace NodePipeline.Abstractions.Validators;

using Interfaces;
using Interfaces.Nodes;
using Interfaces.Validation;

public sealed class StringLengthValidator(IPipelineLocalizationProvider localizer, int? min, int? max)
    : NodeFieldValidatorBase<string>(localizer)
{
    /// <summary>
    /// When both bounds are given they are put in order, so min 10 with max 3 becomes 3..10; a
    /// single bound is kept unchanged.
    /// </summary>
    private readonly int? _min = (min.HasValue && max.HasValue) ? Math.Min(min.Value, max.Value) : min;
    private readonly int? _max = (min.HasValue && max.HasValue) ? Math.Max(min.Value, max.Value) : max;

    public override NodeFieldValidationResult Validate(INodeField<string> nodeField)
    {
        var length = nodeField.Value.Length;

        // With both bounds set, one range message covers a failure on either side. Otherwise only
        // one bound is compared: a comparison with a null int? is false, so a missing bound never
        // fails. For example, with min 2 only, length 1 fails with the minimum message and length
        // 50 passes.
        if (_min.HasValue && _max.HasValue)
        {
            // Both ends are inclusive: with 3..10, lengths 3 and 10 pass, while 2 and 11 fail.
            if (length < _min.Value || length > _max.Value)
                return new(ValidationResult.HasErrors, _localizer.GetLocalizedString(Constants.ValidationResults.NodeValidation.StringLengthRangeError, _culture, _min, _max));
        }
        else if (length < _min)
            return new(ValidationResult.HasErrors, _localizer.GetLocalizedString(Constants.ValidationResults.NodeValidation.StringLengthMinError, _culture, _min));
        else if (length > _max)
            return new(ValidationResult.HasErrors, _localizer.GetLocalizedString(Constants.ValidationResults.NodeValidation.StringLengthMaxError, _culture, _max));

        // Reached when no bound is set or the length lies within the bounds.
        return SuccessResult;
    }
}
