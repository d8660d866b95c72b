/*
 * Describes a node registered under the name FileImageDestination. It takes one image input and
 * three required string parameters (a file name, an extension and a directory) and has no outputs.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Application.Nodes
{
    [NodeName("FileImageDestination")]
    public class SaveImageNode : INode
    {
        /// <summary>
        /// The field is exposed under the name "input", not under its property name.
        /// </summary>
        [NodeField(FieldDirection.Input, name: "input")]
        public NodeField<ImageBuffer> Input { get; set; }

        [NodeField(FieldDirection.Parameter)]
        [Required]
        public NodeField<string> FileName { get; set; }

        /// <summary>
        /// Extension defaults to ".jpg" and is checked by ExtensionValidator in addition to
        /// Required.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        [Required]
        [HasDefaultValue(".jpg")]
        [HasValidator(typeof(ExtensionValidator))]
        public NodeField<string> Extension { get; set; }

        [NodeField(FieldDirection.Parameter)]
        [Required]
        public NodeField<string> Directory { get; set; }
    }
}
