/*
 * Lists the two modes, Subtract and Overlay, that MaskApplyNode's Mode parameter can take.
 */
namespace NodePipeline.Application.Nodes
{
    public enum MaskMode
    {
        Subtract,
        Overlay,
    }
}
