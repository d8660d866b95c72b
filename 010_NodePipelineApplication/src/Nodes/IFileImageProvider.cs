/*
 * Supplies images one at a time; FileImageProvider implements it from queued paths.
 */
namespace NodePipeline.Application.Nodes;

public interface IFileImageProvider
{
    ImageBuffer GetNextImage();
}
