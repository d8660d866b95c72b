/*
 * Settings for one node: id, registered type name, raw parameter strings, inputs mapped to
 * "sourceId.outputName", and output names.
 */
namespace NodePipeline.Core.Configuration;

public class NodeConfig
{
    public string Id { get; set; } = null!;
    public string Type { get; set; } = null!;
    public Dictionary<string, string> Parameters { get; set; } = new();
    public Dictionary<string, string> Inputs { get; set; } = new();
    public HashSet<string> Outputs { get; set; } = new();
    
}
