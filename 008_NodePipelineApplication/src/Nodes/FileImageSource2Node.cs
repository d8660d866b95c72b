/*
 * Declares a node with one non-nullable ImageBuffer output and no inputs or parameters, unlike
 * FileImageSourceNode.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Application.Nodes
{
    public class FileImageSource2Node : INode
    {
        [NodeField(direction: FieldDirection.Output)]
        public NodeField<ImageBuffer> Output { get; set; }
    }
}
