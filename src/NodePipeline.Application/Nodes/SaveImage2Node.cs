/*
 * Saves each incoming image to the next path taken from an injected provider, creating the target
 * directory if it is missing. One path is consumed per Execute.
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
    public class SaveImage2Node : INode
    {
        private readonly IFileNameProvider _fileNameProvider;
        [NodeField(FieldDirection.Input)]

        public NodeField<ImageBuffer> Input { get; set; } = null!;
        public SaveImage2Node(IFileNameProvider fileNameProvider)
        {
            _fileNameProvider = fileNameProvider;
        }
        public void Execute()
        {
            var imageBuffer = Input.Value;
            string path = _fileNameProvider.GetNextFileName();
            // A bare name such as "out.png" has an empty directory part. It skips creation and
            // saves relative to the working directory.
            var dir = Path.GetDirectoryName(path);
            // CreateDirectory also creates any missing parent directories.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            ImageSaver.Save(in imageBuffer, path);
        }
    }
}
