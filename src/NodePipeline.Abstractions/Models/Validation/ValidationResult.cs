/*
 * Outcome of a validation, from Valid (0) through HasWarnings (1) to HasErrors (2).
 */
namespace NodePipeline.Abstractions.Models.Validation;

public enum ValidationResult
{
    Valid,
    HasWarnings,
    HasErrors,
}
