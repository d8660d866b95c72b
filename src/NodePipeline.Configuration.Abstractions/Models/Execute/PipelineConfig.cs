/*
 * Runtime pipeline: a name plus its ordered list of nodes.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Execute;

public class PipelineConfig
{
    public string Name { get; set; }
    public List<NodeConfig> Nodes { get; set; } = new();
}
