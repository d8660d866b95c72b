/*
 * Raw output port entry from YAML: only a label and description.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;
internal class YamlEditorOutputPort
{
    public string? Label { get; set; }
    public string? Description { get; set; }
}
