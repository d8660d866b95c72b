/*
 * Node-level outcome with an optional message, plus per-parameter and per-port lists of field
 * results keyed by string.
 */
namespace NodePipeline.Abstractions.Models.Validation;

public record NodeValidationResult
(
    ValidationResult Result,
    string? ErrorMessage,
    IReadOnlyDictionary<string, List<NodeFieldValidationResult>> ParameterResults,
    IReadOnlyDictionary<string, List<NodeFieldValidationResult>> PortResults
);
