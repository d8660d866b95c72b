/*
 * Describes a node that takes one image input and an integer Radius parameter and exposes one
 * image output.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Attributes.Validation.NodeField;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes
{
    public class GaussianBlurNode : INode
    {
        [NodeField(FieldDirection.Input)]
        public NodeField<ImageBuffer> Input { get; set; }

        /// <summary>
        /// Radius is bounded by 0 and 300 through its attribute. Unlike the FileImageSourceNode
        /// parameters, it has no Required attribute.
        /// </summary>
        [NodeField(FieldDirection.Parameter)]
        [HasValueBetween(0, 300)]
        public NodeField<int> Radius { get; set; }

        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer> Output { get; set; }
    }
}
