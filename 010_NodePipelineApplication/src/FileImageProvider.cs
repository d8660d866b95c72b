/*
 * Queues file paths first in, first out. GetNextImage dequeues one path and loads it through
 * ImageLoader, throwing InvalidOperationException if the queue is empty.
 */
using System.Collections.Generic;
using NodePipeline.Application.Nodes;

namespace NodePipeline.Application;

public class FileImageProvider : IFileImageProvider
{
    private readonly Queue<string> _filePaths = new();

    public ImageBuffer GetNextImage()
    {
        return ImageLoader.Load(_filePaths.Dequeue());
    }

    public void AddNext(string filePath)
    {
        _filePaths.Enqueue(filePath);
    }
}
