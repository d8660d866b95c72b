/*
 * Static entry point taking a source ImageBuffer, a destination ImageBuffer and a float kernel.
 */
using System.Runtime.CompilerServices;

namespace NodePipeline.Application.ImageProcessing;

public static class Convolution
{
    public static void Apply(
        ImageBuffer src,
        ImageBuffer dst,
        float[] kernel)
    {
    }
}
