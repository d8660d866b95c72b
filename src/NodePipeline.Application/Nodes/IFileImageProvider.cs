/*
 * Contract for a source that hands out one decoded image per request.
 */
namespace NodePipeline.Application.Nodes
{
    public interface IFileImageProvider
    {
        ImageBuffer GetNextImage();
    }
}
