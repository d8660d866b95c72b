/*
 * Builds a normalised one-dimensional Gaussian kernel of 2·radius+1 taps, with sigma set to half
 * the radius.
 */
namespace NodePipeline.Application.ImageProcessing;

public static class GaussianKernel
{
    public static float[] Create(int radius)
    {
        // A single weight of 1 makes Convolution an exact copy.
        if (radius <= 0)
            return new[] { 1f };

        int size = radius * 2 + 1;
        float[] kernel = new float[size];
        float sigma = radius / 2f;
        float sum = 0f;

        for (int i = 0; i < size; i++)
        {
            int x = i - radius;
            // For radius 2 (sigma 1), the normalised weights are about 0.054, 0.244, 0.403, 0.244
            // and 0.054.
            kernel[i] = (float)Math.Exp(-(x * x) / (2 * sigma * sigma));
            sum += kernel[i];
        }

        // 正規化（合計1になるよう）
        for (int i = 0; i < size; i++)
            kernel[i] /= sum;

        return kernel;
    }
}
