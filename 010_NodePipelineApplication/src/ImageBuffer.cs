/*
 * Mutable image struct holding the dimensions and a flat pixel array with three bytes per pixel.
 */
using System;
using System.Runtime.InteropServices;

namespace NodePipeline.Application;

[StructLayout(LayoutKind.Sequential)]
public struct ImageBuffer
{
    public int Width;
    public int Height;
    public byte[] Pixels; // layout fixo

    public readonly Span<byte> GetPixelSpan()
    {
        return Pixels;
    }

    public ImageBuffer(int width, int height)
    {
        Width = width;
        Height = height;
        // With three bytes per pixel, a 4×2 image allocates 24 bytes.
        Pixels = new byte[width * height * 3];
    }
}
