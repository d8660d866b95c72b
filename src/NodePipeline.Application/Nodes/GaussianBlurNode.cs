/*
 * Blurs the input horizontally with a Gaussian kernel sized by Radius, writing the result to a
 * fresh buffer and leaving the input untouched.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.NodeFields;
using NodePipeline.Application.ImageProcessing;

namespace NodePipeline.Application.Nodes
{
    public class GaussianBlurNode : INode
    {

        public void Execute()
        {
            var src = Input.Value;
            // A separate buffer is needed because Convolution reads neighbouring source pixels.
            // Writing in place would feed already-blurred values into later taps.
            var dst = new ImageBuffer(src.Width, src.Height);
            float[] kernel = GaussianKernel.Create(Radius.Value);
            Convolution.Apply(src, dst, kernel);
            Output.Value = dst;
        }

        [NodeField(FieldDirection.Input)]
        public NodeField<ImageBuffer> Input { get; set; } = null!;
        /// <summary>
        /// Radius 0 copies the image, while 300 means 601 taps per channel per pixel.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        [HasValueBetween<int>(0, 300)]
        public NodeField<int> Radius { get; set; } = null!;
        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer> Output { get; set; } = null!;
    }
}
