/*
 * Runtime node: parameter values by name, input links by port name, and the set of output names.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Execute;

public class NodeConfig
{
    public string Id { get; set; }
    public string Type { get; set; }
    public Dictionary<string, string?> Parameters { get; set; } = new();
    public Dictionary<string, InputSource> Inputs { get; set; } = new();
    public HashSet<string> Outputs { get; set; } = new();
}
