/*
 * Writes an ImageBuffer to disk as JPEG through ImageSharp. It first checks that the pixel array
 * holds exactly width × height × 3 bytes.
 */
using System;
using System.Runtime.CompilerServices;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using NodePipeline.Application;

namespace NodePipeline.Application;

public static class ImageSaver
{
    public static void Save(in ImageBuffer buffer, string path)
    {
        // A 4×2 buffer must hold exactly 24 bytes, and any other length throws ArgumentException
        // before ImageSharp is called.
        int expected = buffer.Width * buffer.Height * 3;
        if (buffer.Pixels.Length != expected)
            throw new ArgumentException("Invalid RGB888 buffer size");

        using var image = Image.LoadPixelData<Rgb24>(
            buffer.Pixels,
            buffer.Width,
            buffer.Height);

        image.SaveAsJpeg(path);
    }
}
