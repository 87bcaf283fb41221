/*
 * Three actions for moving objects, with Reverse as the zero default.
 */
namespace RenraRix.GameFramework
{
    public enum MovingAction
    {
        Reverse,
        Repeat,
        Stop
    }
}
