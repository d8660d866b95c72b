/*
 * Root object of the editor YAML: the pipeline's name, its description and the list of nodes in
 * document order.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorPipelineConfig
{
    public string                 Name        { get; set; }
    public string                 Description { get; set; }
    public List<YamlEditorNodeConfig> Nodes       { get; set; }
}
