/*
 * Describes a node that combines a required input image, a required mask image and a required
 * HasMask flag with a MaskMode parameter to produce one output image.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using System.ComponentModel.DataAnnotations;

namespace NodePipeline.Application.Nodes
{
    public class MaskApplyNode : INode
    {
        [NodeField(FieldDirection.Input)]
        [Required]
        public NodeField<ImageBuffer> InputImage { get; set; }

        [NodeField(FieldDirection.Input)]
        [Required]
        public NodeField<ImageBuffer> Mask { get; set; }

        /// <summary>
        /// HasMask is the only field of this node that carries DisallowNullableOutput.
        /// </summary>
        [NodeField(FieldDirection.Input)]
        [DisallowNullableOutput]
        [Required]
        public NodeField<bool> HasMask { get; set; }

        /// <summary>
        /// Mode has no Required attribute, and its values come from MaskMode: Subtract or Overlay.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        public NodeField<MaskMode> Mode { get; set; }

        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer> OutputImage { get; set; }
    }
}
