/*
 * A named list of node configurations that PipelineBuilder turns into an executor.
 */
namespace NodePipeline.Core.Configuration;

public class PipelineConfig
{
    public string Name { get; init; }
    public List<NodeConfig> Nodes { get; init; }
}
