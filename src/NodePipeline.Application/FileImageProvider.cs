/*
 * Feeds images to a pipeline in the order their paths were added, decoding each path only when it
 * is requested.
 */
using NodePipeline.Application.Nodes;


namespace NodePipeline.Application
{
    public class FileImageProvider : IFileImageProvider
    {
        private readonly Queue<string> _queue = new();
        public ImageBuffer GetNextImage()
        {
            // Each Execute that pulls an image needs a matching earlier AddNext call; otherwise
            // this throws.
            if (!_queue.TryDequeue(out var path)) throw new Exception("Nothing to read");
            return ImageLoader.Load(path);
        }

        public void AddNext(string filePath) => _queue.Enqueue(filePath);
    }
}
