/*
 * Reads a whole image file into memory, then decodes it with StbImageSharp forced to three RGB
 * components. The decoded bytes are copied into a new array, which is wrapped in an ImageBuffer
 * together with the decoded width and height.
 */
using System;
using System.IO;
using StbImageSharp;

namespace NodePipeline.Application;

public static class ImageLoader
{
    public static ImageBuffer Load(string path)
    {
        ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(path),
            ColorComponents.RedGreenBlue);

        var pixels = new byte[img.Data.Length];
        Array.Copy(img.Data, pixels, pixels.Length);

        return new ImageBuffer
        {
            Width = img.Width,
            Height = img.Height,
            Pixels = pixels
        };
    }
}
