/*
 * Runtime link from an input to another node's named output.
 */
namespace NodePipeline.Configuration.Abstractions.Models.Execute;

public class InputSource
{
    public string NodeId { get; set; }
    public string OutputName { get; set; }
}
