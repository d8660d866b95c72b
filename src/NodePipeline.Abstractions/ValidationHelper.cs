/*
 * Extension that decides whether a ValidationResult counts as passing: Valid always passes, and
 * HasWarnings passes only when warnings are not treated as errors.
 */
namespace NodePipeline.Abstractions;

using NodePipeline.Abstractions.Interfaces.Validation;

public static class ValidationHelper
{
    public static bool IsValid(this ValidationResult validationResult, bool treatWarningsAsErrors)
        => validationResult == ValidationResult.Valid
           || (!treatWarningsAsErrors && validationResult == ValidationResult.HasWarnings);
}
