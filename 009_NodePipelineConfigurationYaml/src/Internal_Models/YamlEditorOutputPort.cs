/*
 * Output port entry read from YAML, holding only a label and a description.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorOutputPort
{
    public string Label { get; set; }
    public string Description { get; set; }
}
