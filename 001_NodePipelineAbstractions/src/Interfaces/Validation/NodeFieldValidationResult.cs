/*
 * Outcome of validating one field: a level plus an optional message.
 */
namespace NodePipeline.Abstractions.Interfaces.Validation;

public record NodeFieldValidationResult(ValidationResult Result, string? ErrorMessage);
