/*
 * Blurs along rows only, applying a one-dimensional kernel to every channel, alpha included. Edge
 * pixels are repeated beyond the border.
 */
namespace NodePipeline.Application.ImageProcessing;

public static class Convolution
{
    /// <summary>
    /// Writes land in the caller's dst because Pixels is a shared array. dst must be at least as
    /// large as src.
    /// </summary>
    public static void Apply(ImageBuffer src, ImageBuffer dst, float[] kernel)
    {
        int width = src.Width;
        int height = src.Height;
        // A 5-tap kernel gives radius 2, covering x-2 to x+2.
        int radius = kernel.Length / 2;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                for (int c = 0; c < 4; c++)
                {
                    float sum = 0f;
                    for (int k = -radius; k <= radius; k++)
                    {
                        // At x=0, taps -2 and -1 both read column 0.
                        int srcX = Math.Clamp(x + k, 0, width - 1);
                        int srcIndex = (y * width + srcX) * 4 + c;
                        sum += src.Pixels[srcIndex] * kernel[k + radius];
                    }

                    int dstIndex = (y * width + x) * 4 + c;
                    // Sums are clamped to 0–255 and then truncated, so 254.9 becomes 254.
                    dst.Pixels[dstIndex] = (byte)Math.Clamp(sum, 0, 255);
                }
            }
        }
    }
}
