/*
 * Declares three device resolution values, QVGA, VGA and WVGA, numbered zero to two.
 */
namespace RenraRix.GameFramework
{
    public enum GameDeviceResolutions
    {
        QVGA,
        VGA,
        WVGA
    }
}
