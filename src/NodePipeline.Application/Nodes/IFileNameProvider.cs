/*
 * Contract for a source that hands out one file path per request.
 */
namespace NodePipeline.Application.Nodes
{
    public interface IFileNameProvider
    {
        string GetNextFileName();
    }
}
