/*
 * Writes an ImageBuffer to disk by copying its RGBA bytes into a SkiaSharp bitmap and encoding
 * that as PNG.
 */
using SkiaSharp;

namespace NodePipeline.Application;

public static class ImageSaver
{
    public static void Save(in ImageBuffer buffer, string path)
    {
        using var bitmap = new SKBitmap(buffer.Width, buffer.Height, SKColorType.Rgba8888, SKAlphaType.Premul);

        var span = buffer.GetPixelSpan();
        int index = 0;
        for (int y = 0; y < buffer.Height; y++)
        {
            for (int x = 0; x < buffer.Width; x++)
            {
                byte r = span[index++];
                byte g = span[index++];
                byte b = span[index++];
                byte a = span[index++];
                bitmap.SetPixel(x, y, new SKColor(r, g, b, a));
            }
        }

        using var image = SKImage.FromBitmap(bitmap);
        // The output is PNG whatever extension path carries.
        using var data = image.Encode(SKEncodedImageFormat.Png, 100); // 品質100%
        // File.Create overwrites any existing file and needs the directory to exist already.
        using var stream = File.Create(path);
        data.SaveTo(stream);
    }
}
