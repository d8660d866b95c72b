/*
 * Loads one image from a directory, file name and extension. A load failure becomes a null Output
 * with ImageLoaded false instead of an exception. FileImageSourceNodeValidator checks beforehand
 * that the same path exists.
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
    [HasNodeValidator(typeof(FileImageSourceNodeValidator))]
    public class FileImageSourceNode : INode
    {

        public void Execute()
        {
            // For example, Directory "in", FileName "cat" and Extension ".png" give "in/cat.png".
            // The dot is added here, so either form of the extension works.
            string fullPath = Path.Combine(Directory.Value, FileName.Value + "." + Extension.Value.TrimStart('.'));
            try
            {

                Output.Value = ImageLoader.Load(fullPath);

                ImageLoaded.Value = true;

            }
            catch
            {
                Output.Value = null;
                ImageLoaded.Value = false;
            }
        }
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasMinLength(1)]
        public NodeField<string> FileName { get; set; } = null!;
        /// <summary>
        /// The length limit of 1 to 10 applies before leading dots are trimmed.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasLengthBetween(1, 10)]
        public NodeField<string> Extension { get; set; } = null!;
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasMinLength(1)]
        public NodeField<string> Directory { get; set; } = null!;
        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer?> Output { get; set; } = null!;
        [NodeField(FieldDirection.Output)]
        public NodeField<bool> ImageLoaded { get; set; } = null!;
    }
}
