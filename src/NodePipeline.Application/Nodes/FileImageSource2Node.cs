/*
 * A pipeline source whose image comes from an injected provider rather than from parameters. Each
 * run takes the next queued image, so the provider must be filled beforehand.
 */
using NodePipeline.Abstractions.Attributes;
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;
using NodePipeline.Engine.NodeFields;

namespace NodePipeline.Application.Nodes
{
    public class FileImageSource2Node : INode
    {
        private readonly IFileImageProvider _imageProvider;
        [NodeField(FieldDirection.Output)]
        public NodeField<ImageBuffer> Output { get; set; } = null!;

        public FileImageSource2Node(IFileImageProvider imageProvider)
        {
            _imageProvider = imageProvider;
        }
        public void Execute()
        {
            // With FileImageProvider, this throws once the queue is empty.
            Output.Value = _imageProvider.GetNextImage();
        }
    }
}
