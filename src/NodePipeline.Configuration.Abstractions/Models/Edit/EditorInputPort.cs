/*
 * Editor-side input port. The converter keeps only its Source, read as "nodeId.outputName".
 */
namespace NodePipeline.Configuration.Abstractions.Models.Edit;

public class EditorInputPort
{
    public string? Name { get; set; }
    public string? Label { get; set; }
    public string? Source { get; set; }
    public string? Description { get; set; }
}
