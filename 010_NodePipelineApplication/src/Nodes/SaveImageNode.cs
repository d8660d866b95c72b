/*
 * Pipeline node exposed under the node name FileImageDestination. It takes an ImageBuffer input
 * and three required string parameters describing the target file.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace NodePipeline.Application.Nodes;

[NodeName("FileImageDestination")]
public class SaveImageNode : INode
{
    [NodeField(FieldDirection.Input, "input")]
    public NodeField<ImageBuffer> Input { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [Required]
    public NodeField<string> FileName { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [Required]
    [HasDefaultValue(".jpg")]
    [HasValidator(typeof(ExtensionValidator))]
    public NodeField<string> Extension { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [Required]
    public NodeField<string> Directory { get; set; }

    public void Execute()
    {
    }
}
