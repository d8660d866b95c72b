/*
 * Editor pipeline root. Its Description does not reach the runtime PipelineConfig.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Edit;

public class EditorPipelineConfig
{
    public string Name { get; set; } = "";
    public string? Description { get; set; }
    public List<EditorNodeConfig> Nodes { get; set; } = new();
}
