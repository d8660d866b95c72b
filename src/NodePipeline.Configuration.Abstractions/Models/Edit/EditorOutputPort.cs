/*
 * Editor-side output port. At runtime it survives only as its dictionary key.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Edit;

public class EditorOutputPort
{
    public string? Name { get; set; }
    public string? Label { get; set; }
    public string? Description { get; set; }
}
