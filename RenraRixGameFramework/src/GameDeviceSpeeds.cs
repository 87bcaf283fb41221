/*
 * Declares three device speed values, numbered zero to two, with Slow as the default.
 */
namespace RenraRix.GameFramework
{
    public enum GameDeviceSpeeds
    {
        Slow,
        Normal,
        Fast
    }
}
