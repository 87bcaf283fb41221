/*
 * Settings preset passing the QVGA resolution and the Slow speed to SystemSettings.
 */
namespace RenraRix.GameFramework
{
    class SystemSettingsQVGA : SystemSettings
    {
        public SystemSettingsQVGA()
            : base(GameDeviceResolutions.QVGA, GameDeviceSpeeds.Slow)
        {

        }
    }
}
