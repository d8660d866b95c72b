/*
 * Declares a static class for Gaussian kernels in the image processing namespace.
 */
namespace NodePipeline.Application.ImageProcessing
{
    public static class GaussianKernel
    {
    }
}
