/*
 * Describes one node; the values in Inputs are source node ids, and PipelineBuilder rebuilds
 * Outputs.
 */
namespace NodePipeline.Core.Configuration;

public class NodeConfig
{
    public string Id { get; set; }
    public string Type { get; set; }
    public Dictionary<string, string> Parameters { get; set; }
    public Dictionary<string, string> Inputs { get; set; }
    public HashSet<string> Outputs { get; set; }
}
