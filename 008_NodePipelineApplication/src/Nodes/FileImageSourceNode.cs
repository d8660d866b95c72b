/*
 * Describes a source node that takes three required string parameters (a file name, an extension
 * and a directory) and publishes a nullable image and a boolean. Attributes on each field limit
 * the parameter lengths. The class attribute adds FileImageSourceNodeValidator for node-level
 * checks.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.Node;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Application.Nodes
{
    [HasNodeValidator(typeof(FileImageSourceNodeValidator))]
    public class FileImageSourceNode : INode
    {
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasMinLength(1)]
        public NodeField<string> FileName { get; set; }

        /// <summary>
        /// Extension must be between 1 and 10 characters long, so ".png" (4 characters) passes and
        /// an empty string fails.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasLengthBetween(1, 10)]
        public NodeField<string> Extension { get; set; }

        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasMinLength(1)]
        public NodeField<string> Directory { get; set; }

        /// <summary>
        /// The output is nullable, so it can hold no image; ImageLoaded is a separate boolean
        /// output next to it.
        /// </summary>
        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer?> Output { get; set; }

        [NodeField(FieldDirection.Output)]
        public NodeField<bool> ImageLoaded { get; set; }
    }
}
