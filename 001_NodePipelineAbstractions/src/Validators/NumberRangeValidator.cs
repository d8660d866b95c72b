/*
 * Checks a numeric field against optional inclusive bounds, where a null bound is skipped and the
 * lower bound is checked first.
 */
using System.Numerics;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Validators;

public sealed class NumberRangeValidator<T>(T? min = default, T? max = default) : NodeFieldValidatorBase<T>
    where T : struct, INumber<T>
{
    public override NodeFieldValidationResult Validate(INodeField<T> nodeField)
    {
        // E.g. min 1, max 10: value 0 gives "Value < 1", 1 and 10 pass, 11 gives "Value > 10".
        if (min is not null && nodeField.Value < min)
        {
            return new NodeFieldValidationResult(ValidationResult.HasErrors, $"Value < {min}");
        }

        if (max is not null && nodeField.Value > max)
        {
            return new NodeFieldValidationResult(ValidationResult.HasErrors, $"Value > {max}");
        }

        return SuccessResult;
    }
}
