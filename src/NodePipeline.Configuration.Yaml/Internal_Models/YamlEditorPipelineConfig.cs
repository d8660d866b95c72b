namespace NodePipeline.Configuration.Yaml.Internal_Models;
internal class YamlEditorPipelineConfig
{
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    /// <summary>
    /// Defaults to empty, so a file with no nodes, or a nodes key without a value, yields a
    /// pipeline without nodes.
    /// </summary>
    public List<YamlEditorNodeConfig> Nodes { get; set => field = value ?? []; } = [];

}
