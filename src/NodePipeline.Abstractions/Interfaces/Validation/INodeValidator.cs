/*
 * Validates a whole node from its string-keyed field values together with the field and port
 * results gathered earlier, and returns one node result.
 */
using System.Collections.Generic;

namespace NodePipeline.Abstractions.Interfaces.Validation
{
    public interface INodeValidator
    {
        NodeValidationResult Validate(
            Dictionary<string, object> nodeFields,
            IReadOnlyDictionary<string, List<NodeFieldValidationResult>> fieldResults,
            Dictionary<string, List<NodeFieldValidationResult>> portResults );
    }
}
