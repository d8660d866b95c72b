/*
 * Declares a node with one ImageBuffer input and no parameters or outputs, unlike SaveImageNode.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes
{
    public class SaveImage2Node : INode
    {
        [NodeField(FieldDirection.Input)]
        public NodeField<ImageBuffer> Input { get; set; }
    }
}
