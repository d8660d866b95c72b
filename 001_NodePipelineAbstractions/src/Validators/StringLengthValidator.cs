/*
 * Checks a string field's length against optional inclusive bounds, where a null bound is skipped
 * and the lower bound is checked first.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Validators;

public sealed class StringLengthValidator(int? min = null, int? max = null) : NodeFieldValidatorBase<string?>
{
    public override NodeFieldValidationResult Validate(INodeField<string?> nodeField)
    {
        // A null string counts as length 0, so with min 3 a null value gives "Length < 3", while
        // with only max set it passes.
        if (min is not null && (nodeField.Value?.Length ?? 0) < min)
        {
            return new NodeFieldValidationResult(ValidationResult.HasErrors, $"Length < {min}");
        }

        if (max is not null && (nodeField.Value?.Length ?? 0) > max)
        {
            return new NodeFieldValidationResult(ValidationResult.HasErrors, $"Length > {max}");
        }

        return SuccessResult;
    }
}
