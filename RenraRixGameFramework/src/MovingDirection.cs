/*
 * Seven movement directions, with None as the zero default.
 */
namespace RenraRix.GameFramework
{
    public enum MovingDirection
    {
        None,
        Horizontal,
        Vertical,
        North,
        East,
        South,
        West
    }
}
