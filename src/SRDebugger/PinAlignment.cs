/*
 * Four screen corners for pinning; TopLeft is 0, so it is the default value.
 */
namespace SRDebugger
{
    public enum PinAlignment
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
