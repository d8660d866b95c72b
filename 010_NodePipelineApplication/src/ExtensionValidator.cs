/*
 * Validates a file-extension field. Blank values fail at once, and the letter pattern is checked
 * only once completeness reaches MayBeComplete or Completed.
 */
using System.Text.RegularExpressions;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application;

public class ExtensionValidator : NodeFieldValidatorBase<string>
{
    public override NodeFieldValidationResult Validate(Abstractions.Interfaces.Nodes.INodeField<string> nodeField)
    {
        if (string.IsNullOrWhiteSpace(nodeField.Value)) return NodeFieldValidationResult.Invalid();
        if (nodeField.Completeness is ValidationCompleteness.MayBeComplete or ValidationCompleteness.Completed)
        {
            // The pattern is an optional leading dot then 1 to 10 ASCII letters, so ".jpg" and
            // "png" pass while "mp4" and "tar.gz" fail.
            return new Regex(@"^\.?[a-zA-Z]{1,10}$").IsMatch(nodeField.Value)
                ? NodeFieldValidationResult.Valid()
                : NodeFieldValidationResult.Invalid();
        }

        // At earlier completeness states any non-blank value counts as valid.
        return new NodeFieldValidationResult(
            FieldState.Valid);
    }
}
