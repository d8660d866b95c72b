/*
 * Base for typed field validators, giving subclasses a localizer and culture for building messages
 * and a SuccessResult that is a new Valid result without a message on every read.
 */
namespace NodePipeline.Abstractions.Validators;

using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Validation;
using System.Globalization;
using NodePipeline.Abstractions.Interfaces.Nodes;

public abstract class NodeFieldValidatorBase<T> : INodeFieldValidator<T>
{
    protected readonly IPipelineLocalizationProvider _localizer;
    protected readonly CultureInfo _culture;

    public abstract NodeFieldValidationResult Validate(INodeField<T> nodeField);

    protected NodeFieldValidationResult SuccessResult =>
        new NodeFieldValidationResult(ValidationResult.Valid, null);
}
