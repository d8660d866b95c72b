/*
 * Pipeline node with one ImageBuffer input, an integer Radius parameter and an ImageBuffer output.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Application.ImageProcessing;

namespace NodePipeline.Application.Nodes;

public class GaussianBlurNode : INode
{
    [NodeField(FieldDirection.Input)]
    public NodeField<ImageBuffer> Input { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [HasValueBetween(0, 300)]
    public NodeField<int> Radius { get; set; }

    [NodeField(FieldDirection.Output)]
    public NodeField<ImageBuffer> Output { get; set; }

    public void Execute()
    {
    }
}
