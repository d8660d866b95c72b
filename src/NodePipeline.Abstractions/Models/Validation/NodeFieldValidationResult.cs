/*
 * Immutable record pairing a field validation outcome with an optional error message.
 */
namespace NodePipeline.Abstractions.Models.Validation;

public record NodeFieldValidationResult(ValidationResult Result, string? ErrorMessage);
