/*
 * Hands out output paths first-in first-out; throws when none remain, so AddNext must precede each
 * request.
 */
using NodePipeline.Application.Nodes;


namespace NodePipeline.Application
{
    public class FileNameProvider : IFileNameProvider
    {
        private readonly Queue<string> _queue = new();
        public string GetNextFileName()
        {
            if (!_queue.TryDequeue(out var path)) throw new Exception("Nothing to read");
            return path;
        }

        public void AddNext(string filePath) => _queue.Enqueue(filePath);
    }
}
