/*
 * Outcome of validating a node: a level, an optional message, and per-parameter and per-port field
 * results keyed by name.
 */
namespace NodePipeline.Abstractions.Interfaces.Validation;

public record NodeValidationResult(ValidationResult Result, string? ErrorMessage,
    IReadOnlyDictionary<string, NodeFieldValidationResult> ParameterResults,
    IReadOnlyDictionary<string, NodeFieldValidationResult> PortResults);
