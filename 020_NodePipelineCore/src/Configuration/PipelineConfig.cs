/*
 * A named pipeline and the node configurations it is built from.
 */
namespace NodePipeline.Core.Configuration;

public class PipelineConfig
{
    public string Name { get; init; } = null!;
    public List<NodeConfig> Nodes { get; init; } = [];
}
