/*
 * Base class for typed field validators. Subclasses implement Validate and reuse the localizer,
 * the captured culture, and a ready-made success result.
 */
namespace NodePipeline.Abstractions.Validators;

using System.Globalization;
using Interfaces;
using Interfaces.Nodes;
using Interfaces.Validation;

public abstract class NodeFieldValidatorBase<T>(IPipelineLocalizationProvider localizer) : INodeFieldValidator<T>
{
    protected readonly IPipelineLocalizationProvider _localizer = localizer;
    /// <summary>
    /// The culture is read once at construction, so later changes to CurrentCulture do not affect
    /// this instance's messages.
    /// </summary>
    protected readonly CultureInfo _culture             = CultureInfo.CurrentCulture;

    public abstract NodeFieldValidationResult Validate(INodeField<T> nodeField);

    /// <summary>
    /// A new Valid result with no message is built on each access.
    /// </summary>
    protected NodeFieldValidationResult SuccessResult => new(ValidationResult.Valid, null);
}
