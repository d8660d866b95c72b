/*
 * Checks, before the pipeline runs, that the file FileImageSourceNode will load exists. It
 * rebuilds the path the same way the node does, so the two must be changed together.
 */
using NodePipeline.Abstractions.Interfaces;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models.Validation;
using NodePipeline.Abstractions.Validators;

namespace NodePipeline.Application
{
    public class FileImageSourceNodeValidator(IPipelineLocalizationProvider localizer) : NodeValidatorBase<Nodes.FileImageSourceNode>(localizer)
    {
        public override NodeValidationResult Validate(Dictionary<string, object> nodeFields, IReadOnlyDictionary<string, List<NodeFieldValidationResult>> fieldResults, Dictionary<string, List<NodeFieldValidationResult>> portResults)
        {
            // The fields "Directory", "FileName" and "Extension" must be present and hold strings,
            // or the lookup or cast throws. TrimStart removes every leading dot, so "img", "a" and
            // "..png" give "img/a.png".
            var fullPath = Path.Combine((string)nodeFields["Directory"], (string)nodeFields["FileName"] + '.' + ((string)nodeFields["Extension"]).TrimStart('.'));

            // A relative path is resolved against the current working directory, as the node's
            // Execute resolves it.
            if (!Path.IsPathRooted(fullPath))
                fullPath = Path.GetFullPath(fullPath);

            return File.Exists(fullPath) ? SuccessResult : new NodeValidationResult(ValidationResult.HasErrors,
                _localizer.GetLocalizedString("FileNotFound", _culture, fullPath), fieldResults, portResults);
        }
    }
}
