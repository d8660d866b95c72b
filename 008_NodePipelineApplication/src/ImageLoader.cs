/*
 * Declares a static class for image loading in the application namespace.
 */
namespace NodePipeline.Application
{
    public static class ImageLoader
    {
    }
}
