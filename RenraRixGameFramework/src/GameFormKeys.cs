/*
 * Five form key values, numbered zero to four, with Up as the default.
 */
namespace RenraRix.GameFramework
{
    public enum GameFormKeys
    {
        Up,
        Down,
        Left,
        Right,
        Enter
    }
}
