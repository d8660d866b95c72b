/*
 * Saves the input image to Directory/FileName.Extension. It falls back to the application's base
 * directory when Directory is blank, and it is registered under a node name that differs from the
 * class.
 */
using System.ComponentModel.DataAnnotations;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Application.Nodes
{
    [NodeName("FileImageDestination")]
    public class SaveImageNode : INode
    {

        public void Execute()
        {
            ImageBuffer imageBuffer = Input.Value;
            // Whitespace-only counts as blank, so Directory "", FileName "out" and Extension
            // ".jpg" write "out.jpg" in the base directory.
            string path = !string.IsNullOrWhiteSpace(Directory.Value) ? Directory.Value : AppDomain.CurrentDomain.BaseDirectory;
            string fullPath = Path.Combine(path, FileName.Value + "." + Extension.Value.TrimStart('.'));
            // ImageSaver encodes PNG, so a ".jpg" name still holds PNG data.
            ImageSaver.Save(in imageBuffer, fullPath);
        }
        [NodeField(FieldDirection.Input, "input")]
        public NodeField<ImageBuffer> Input { get; set; } = null!;
        [NodeField(FieldDirection.Parameter)]
        [Required]
        public NodeField<string> FileName { get; set; } = null!;
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasDefaultValue<string>(".jpg")]
        [HasValidator(typeof(ExtensionValidator))]
        public NodeField<string> Extension { get; set; } = null!;
        [NodeField(FieldDirection.Parameter)]
        [Required]
        public NodeField<string> Directory { get; set; } = null!;
    }
}
