/*
 * One pipeline node read from YAML: string identity and display fields, plus three string-keyed
 * mappings holding its parameters, input ports and output ports, read from the keys 'parameters',
 * 'inputs' and 'outputs'.
 */
namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorNodeConfig
{
    public string                                     Id          { get; set; }
    public string                                     Type        { get; set; }
    public string                                     Title       { get; set; }
    public string                                     Description { get; set; }
    public Dictionary<string, YamlEditorParameterConfig> Parameters  { get; set; }
    public Dictionary<string, YamlEditorInputPort>       Inputs      { get; set; }
    public Dictionary<string, YamlEditorOutputPort>      Outputs     { get; set; }
}
