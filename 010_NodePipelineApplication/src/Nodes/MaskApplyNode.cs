/*
 * Pipeline node declaring two required ImageBuffer inputs and a required boolean HasMask input. It
 * also has a MaskMode parameter with two values and an ImageBuffer output.
 */
using System.ComponentModel.DataAnnotations;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes;

public enum MaskMode
{
    Subtract,
    Overlay
}

public class MaskApplyNode : INode
{
    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<ImageBuffer> InputImage { get; set; }

    [NodeField(FieldDirection.Input)]
    [Required]
    public NodeField<ImageBuffer> Mask { get; set; }

    /// <summary>
    /// HasMask is the only input that also carries DisallowNullableOutput.
    /// </summary>
    [NodeField(FieldDirection.Input)]
    [Required]
    [DisallowNullableOutput]
    public NodeField<bool> HasMask { get; set; }

    /// <summary>
    /// Mode carries no Required attribute, unlike the three inputs.
    /// </summary>
    [NodeField(FieldDirection.Parameter)]
    public NodeField<MaskMode> Mode { get; set; }

    [NodeField(FieldDirection.Output)]
    public NodeField<ImageBuffer> OutputImage { get; set; }

    public void Execute()
    {
    }
}
