namespace NodePipeline.Configuration.Yaml.Internal_Models;

internal class YamlEditorNodeConfig
{
    /// <summary>
    /// Id and Type default to empty strings when the YAML omits them.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? Title { get; set; }
    public string? Description { get; set; }

    /// <summary>
    /// Empty defaults let the converter iterate without null checks when a section is missing or
    /// has no value.
    /// </summary>
    public Dictionary<string, YamlEditorParameterConfig> Parameters { get; set => field = value ?? []; } = [];
    public Dictionary<string, YamlEditorInputPort> Inputs { get; set => field = value ?? []; } = [];
    public Dictionary<string, YamlEditorOutputPort> Outputs { get; set => field = value ?? []; } = [];
}
