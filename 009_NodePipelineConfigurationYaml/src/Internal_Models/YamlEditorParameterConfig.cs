/*
 * Parameter entry read from YAML; its label, description and value are all strings.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorParameterConfig
{
    public string Label { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
}
