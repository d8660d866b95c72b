/*
 * Contract for validating a whole node from its field values by name and the results already
 * computed for its fields and ports.
 */
namespace NodePipeline.Abstractions.Interfaces.Validation;

public interface INodeValidator
{
    NodeValidationResult Validate(
        Dictionary<string, object> nodeFields,
        IReadOnlyDictionary<string, NodeFieldValidationResult> fieldResults,
        Dictionary<string, NodeFieldValidationResult> portResults);
}
