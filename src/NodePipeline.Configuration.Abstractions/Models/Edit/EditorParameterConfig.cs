/*
 * Editor-side parameter. If Value is null, the converter leaves the parameter out.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Edit;

public class EditorParameterConfig
{
    public string? Name { get; set; }
    public string? Label { get; set; }
    public string? Description { get; set; }
    public string? Value { get; set; }
}
