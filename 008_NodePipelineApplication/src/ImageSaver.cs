/*
 * Declares a static class for image saving in the application namespace.
 */
namespace NodePipeline.Application
{
    public static class ImageSaver
    {
    }
}
