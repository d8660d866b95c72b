/*
 * Pipeline node exposing only a non-nullable ImageBuffer output, with no inputs or parameters.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes;

public class FileImageSource2Node : INode
{
    [NodeField(FieldDirection.Output)]
    public NodeField<ImageBuffer> Output { get; set; }

    public void Execute()
    {
    }
}
