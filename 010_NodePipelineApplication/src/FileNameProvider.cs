/*
 * Queues file names first in, first out. GetNextFileName returns them in the order AddNext
 * received them and throws InvalidOperationException once none remain.
 */
using System.Collections.Generic;
using NodePipeline.Application.Nodes;

namespace NodePipeline.Application;

public class FileNameProvider : IFileNameProvider
{
    private readonly Queue<string> _fileNames = new();

    public string GetNextFileName()
    {
        return _fileNames.Dequeue();
    }

    public void AddNext(string filePath)
    {
        _fileNames.Enqueue(filePath);
    }
}
