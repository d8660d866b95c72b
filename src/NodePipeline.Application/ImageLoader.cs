/*
 * Decodes an image file with SkiaSharp and copies it pixel by pixel, in R, G, B, A order and row
 * by row, into a new ImageBuffer.
 */
using SkiaSharp;

namespace NodePipeline.Application;
public static class ImageLoader
{
    public static ImageBuffer Load(string path)
    {

        // Decode yields null for an unreadable file, so the Width access below throws.
        using var bitmap = SKBitmap.Decode(path);
        var buffer = new ImageBuffer(bitmap.Width, bitmap.Height);
        var span = buffer.GetPixelSpan();
        int index = 0;
        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                var c = bitmap.GetPixel(x, y);
                span[index++] = c.Red;
                span[index++] = c.Green;
                span[index++] = c.Blue;
                span[index++] = c.Alpha;
            }
        }

        return buffer;
    }
}
