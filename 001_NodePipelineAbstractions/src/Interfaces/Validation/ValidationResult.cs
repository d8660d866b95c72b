/*
 * Validation levels, ordered from valid through warnings to errors.
 */
namespace NodePipeline.Abstractions.Interfaces.Validation;

public enum ValidationResult
{
    Valid,
    HasWarnings,
    HasErrors
}
