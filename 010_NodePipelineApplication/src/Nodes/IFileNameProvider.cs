/*
 * Supplies file names one at a time; FileNameProvider implements it with a queue.
 */
namespace NodePipeline.Application.Nodes;

public interface IFileNameProvider
{
    public string GetNextFileName();
}
