/*
 * Base class for node-level validators. A validator sees all of a node's field values and its
 * per-field and per-port results together, and returns one NodeValidationResult.
 */
namespace NodePipeline.Abstractions.Validators;

using System.Globalization;
using Interfaces;
using Interfaces.Validation;


public abstract class NodeValidatorBase<T>(IPipelineLocalizationProvider localizer) : INodeValidator
{
    protected readonly IPipelineLocalizationProvider _localizer = localizer;
    /// <summary>
    /// The culture is captured at construction, so later changes to CurrentCulture do not reach
    /// this instance.
    /// </summary>
    protected readonly CultureInfo _culture             = CultureInfo.CurrentCulture;

    /// <summary>
    /// nodeFields holds boxed values keyed by string, while fieldResults and portResults hold lists
    /// of earlier field results keyed by string.
    /// </summary>
    public abstract NodeValidationResult Validate
    (
        Dictionary<string,                  object>                        nodeFields,
        IReadOnlyDictionary<string,         List<NodeFieldValidationResult>>    fieldResults,
        Dictionary<string, List<NodeFieldValidationResult>> portResults
    );

    /// <summary>
    /// A success result carries Valid, no message, and empty read-only parameter and port maps, and
    /// a fresh instance is built on every access.
    /// </summary>
    protected NodeValidationResult SuccessResult
        => new
        (
            ValidationResult.Valid,
            null,
            new Dictionary<string, List<NodeFieldValidationResult>>().AsReadOnly(),
            new Dictionary<string, List<NodeFieldValidationResult>>().AsReadOnly()
        );
}
