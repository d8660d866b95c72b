/*
 * Input port entry read from YAML, holding its label, source and description as strings.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorInputPort
{
    public string Label { get; set; }
    public string Source { get; set; }
    public string Description { get; set; }
}
