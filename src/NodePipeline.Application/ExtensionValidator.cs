/*
 * Checks a file extension parameter against a pattern that allows one optional leading dot
 * followed by at least one character. In practice only an empty value fails. The error message
 * carries both the rejected value and the pattern text.
 */
using System.Text.RegularExpressions;
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application
{
    public partial class ExtensionValidator(IPipelineLocalizationProvider localizer) : NodeFieldValidatorBase<string>(localizer)
    {
        [GeneratedRegex("^\\.?.+$")]
        private static partial Regex ExtensionRegex();
        /// <summary>
        /// Even "." alone passes, because the optional dot can match nothing and ".+" then consumes
        /// the dot.
        /// </summary>
        public override NodeFieldValidationResult Validate(INodeField<string> nodeField)
        {

            return ExtensionRegex().IsMatch(nodeField.Value)
                ? SuccessResult
                : new NodeFieldValidationResult(
                      ValidationResult.HasErrors,
                      _localizer.GetLocalizedString("Extension", _culture, nodeField.Value, ExtensionRegex().ToString()));

        }
    }
}
