/*
 * Raw input port entry from YAML: label, source and description.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;
internal class YamlEditorInputPort
{
    public string? Label { get; set; }
    public string? Source { get; set; }
    public string? Description { get; set; }
}
