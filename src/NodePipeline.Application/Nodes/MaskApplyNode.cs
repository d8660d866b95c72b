/*
 * Combines an image with a mask byte by byte, across all four channels. Subtract floors the result
 * at 0 and Overlay caps it at 255. When HasMask is false, the input passes straight through and
 * Mask is not read.
 */
using System.ComponentModel.DataAnnotations;
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Application.Nodes
{
    public class MaskApplyNode : INode
    {

        public void Execute()
        {
            var input = InputImage.Value;

            if (!HasMask.Value)
            {
                // The output shares the input's pixel array, so later changes to one show in the
                // other.
                OutputImage.Value = InputImage.Value;
                return;
            }

            var mask = Mask.Value;
            var output = new ImageBuffer(input.Width, input.Height);

            // The loop follows the input's length, so a shorter mask throws
            // IndexOutOfRangeException.
            for (int i = 0; i < input.Pixels.Length; i++)
            {
                // With input 200 and mask 100, Subtract gives 100 and Overlay gives 255, since 300
                // is capped.
                output.Pixels[i] = Mode.Value == MaskMode.Subtract
                    ? (byte)Math.Max(0, input.Pixels[i] - mask.Pixels[i])
                    : (byte)Math.Min(255, input.Pixels[i] + mask.Pixels[i]);
            }

            OutputImage.Value = output;
        }
        [NodeField(FieldDirection.Input)]
        [Required]
        public NodeField<ImageBuffer> InputImage { get; set; } = null!;

        [NodeField(FieldDirection.Input)]
        [Required]
        public NodeField<ImageBuffer> Mask { get; set; } = null!;

        [NodeField(FieldDirection.Input)]
        [DisallowNullableOutput]
        [Required]
        public NodeField<bool> HasMask { get; set; } = null!;

        [NodeField(FieldDirection.Parameter)]
        public NodeField<MaskMode> Mode { get; set; } = null!;
        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer> OutputImage { get; set; } = null!;
    }
    public enum MaskMode
    {
        /// <summary>
        /// Subtract is the enum's zero value.
        /// </summary>
        Subtract,
        Overlay,
    }
}
