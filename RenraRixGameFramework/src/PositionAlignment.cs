/*
 * Two position anchors, with TopLeft as the zero default.
 */
namespace RenraRix.GameFramework
{
    public enum PositionAlignment
    {
        TopLeft,
        Center
    }
}
