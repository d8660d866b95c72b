/*
 * Raw parameter entry from YAML: label, description and a string value.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;
internal class YamlEditorParameterConfig
{
    public string? Label { get; set; }
    public string? Description { get; set; }
    public string? Value { get; set; }
}
