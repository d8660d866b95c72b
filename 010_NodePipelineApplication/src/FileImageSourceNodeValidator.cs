/*
 * Node-level validator that keeps the base validation outcome but always reports the node's
 * completion state as MayBeComplete.
 */
using System.Collections.Generic;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application
{
    public class FileImageSourceNodeValidator : NodeValidatorBase
    {
        public override NodeValidationResult Validate(Dictionary<string, object?> nodeFields,
            IReadOnlyDictionary<string, List<NodeFieldValidationResult>> fieldResults,
            Dictionary<string, List<NodeFieldValidationResult>> portResults)
        {
            var res = base.Validate(nodeFields, fieldResults, portResults);
            // The with expression makes a non-destructive copy of the base result, so
            // CompletionState is the only thing that differs from it.
            return res with { CompletionState = ValidationCompleteness.MayBeComplete };
        }
    }
}
