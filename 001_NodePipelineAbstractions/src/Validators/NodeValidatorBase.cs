/*
 * Base for whole-node validators, giving subclasses a localizer and culture for messages and a
 * ready-made success result to return when a node passes.
 */
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Validation;
using System.Globalization;

namespace NodePipeline.Abstractions.Validators;

public abstract class NodeValidatorBase<T> : INodeValidator
{
    protected readonly IPipelineLocalizationProvider _localizer;
    protected readonly CultureInfo _culture;

    public abstract NodeValidationResult Validate(Dictionary<string, object> nodeFields,
        IReadOnlyDictionary<string, NodeFieldValidationResult> fieldResults,
        Dictionary<string, NodeFieldValidationResult> portResults);

    /// <summary>
    /// Each read builds a Valid result with new empty parameter and port maps, so no result
    /// instance is shared between callers.
    /// </summary>
    protected NodeValidationResult SuccessResult
    {
        get
        {
            return new NodeValidationResult(ValidationResult.Valid, null,
                new Dictionary<string, NodeFieldValidationResult>(),
                new Dictionary<string, NodeFieldValidationResult>());
        }
    }
}
