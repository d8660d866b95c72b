/*
 * Decides whether a result passes: Valid always does, HasWarnings only when warnings are not
 * treated as errors, HasErrors never.
 */
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions;

public static class ValidationHelper
{
    public static bool IsValid(ValidationResult validationResult, bool treatWarningsAsErrors)
        => validationResult == ValidationResult.Valid
           || (validationResult == ValidationResult.HasWarnings && !treatWarningsAsErrors);
}
