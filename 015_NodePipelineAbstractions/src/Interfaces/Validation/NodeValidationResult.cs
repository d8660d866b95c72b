namespace NodePipeline.Abstractions.Interfaces.Validation;

/// <summary>
/// Outcome for a whole node, with per-parameter results and optional per-port results keyed by
/// name.
/// </summary>
public record NodeValidationResult
(
    ValidationResult Result,
    string? ErrorMessage,
    IReadOnlyDictionary<string, NodeFieldValidationResult> ParameterResults,
    IReadOnlyDictionary<string, NodeFieldValidationResult>? PortResults
);
