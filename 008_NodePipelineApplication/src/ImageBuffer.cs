/*
 * Holds an image as a width, a height and a raw pixel byte array.
 */
namespace NodePipeline.Application
{
    public struct ImageBuffer
    {
        public int Width;
        public int Height;

        public byte[] Pixels;

        public readonly Span<byte> GetPixelSpan() => Pixels.AsSpan();
    }
}
