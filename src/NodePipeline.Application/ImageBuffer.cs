/*
 * Holds an image as RGBA bytes, four per pixel, row by row.
 */
namespace NodePipeline.Application;

public struct ImageBuffer
{
    public int Width;
    public int Height;
    public byte[] Pixels;

    public readonly Span<byte> GetPixelSpan()
    {
        return Pixels.AsSpan();
    }

    public ImageBuffer(int width, int height)
    {
        Width = width;
        Height = height;
        // For example, 2×3 pixels gives 24 bytes. A copy of the struct still shares this array.
        Pixels = new byte[Width * Height * 4];
    }
}
