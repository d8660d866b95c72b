/*
 * Pipeline node described by three required string parameters, FileName, Extension and Directory,
 * each with a minimum length of one. It has a nullable ImageBuffer output and a boolean
 * ImageLoaded output. Field attributes validate each parameter, and FileImageSourceNodeValidator
 * then reports the node's completion as MayBeComplete.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Models;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace NodePipeline.Application.Nodes;

[HasNodeValidator(typeof(FileImageSourceNodeValidator))]
public class FileImageSourceNode : INode
{
    [NodeField(FieldDirection.Parameter)]
    [Required]
    [HasMinLength(1)]
    public NodeField<string> FileName { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [Required]
    [HasLengthBetween(1, 10)]
    public NodeField<string> Extension { get; set; }

    [NodeField(FieldDirection.Parameter)]
    [Required]
    [HasMinLength(1)]
    public NodeField<string> Directory { get; set; }

    [NodeField(FieldDirection.Output)]
    public NodeField<ImageBuffer?> Output { get; set; }
    [NodeField(FieldDirection.Output)]
    public NodeField<bool> ImageLoaded { get; set; }

    public void Execute()
    {
    }
}
