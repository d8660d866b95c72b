/*
 * Pipeline node with a single ImageBuffer input and no parameters, unlike SaveImageNode.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes;

public class SaveImage2Node : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<ImageBuffer> Input { get; set; }

    public void Execute()
    {
    }
}
