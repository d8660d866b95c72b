/*
 * Static factory taking an integer radius and declared to return a float array.
 */
namespace NodePipeline.Application.ImageProcessing;

public static class GaussianKernel
{
    public static float[] Create(int radius)
    {
        return null;
    }
}
