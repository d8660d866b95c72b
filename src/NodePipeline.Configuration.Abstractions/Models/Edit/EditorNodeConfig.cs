/*
 * Editor-side node with display text and keyed parameters, inputs and outputs. During conversion,
 * inputs with unparsable sources and parameters with null values are dropped.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Edit;

public class EditorNodeConfig
{
    public string Id { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? Title { get; set; }
    public string? Description { get; set; }
    public Dictionary<string, EditorParameterConfig> Parameters { get; set; } = new();
    public Dictionary<string, EditorInputPort> Inputs { get; set; } = new();
    /// <summary>
    /// The runtime node keeps only these keys.
    /// </summary>
    public Dictionary<string, EditorOutputPort> Outputs { get; set; } = new();
}
