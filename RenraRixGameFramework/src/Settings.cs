namespace RenraRix.GameFramework
{
    /// <summary>
    /// Contains all the settings of the system
    /// </summary>
    public class SystemSettings
    {
        /// <summary>
        /// Gets or Sets the device resolution
        /// </summary>
        GameDeviceResolutions _devceresolution;
        /// <summary>
        /// The enum member name is inserted into image resource names and folder paths, so names
        /// must match the image folders.
        /// </summary>
        public GameDeviceResolutions GameDeviceResoltuion
        {
            get { return _devceresolution; }
            set { _devceresolution = value; }
        }

        GameDeviceSpeeds _devicespeed;
        public GameDeviceSpeeds GameDeviceSpeed
        {
            get { return _devicespeed; }
            set { _devicespeed = value; }
        }

        /// <summary>
        /// Creates a new SystemSettings instance
        /// </summary>
        /// <param name="res">The resolution of the device</param>
        /// <param name="speed">The speed of the device</param>
        public SystemSettings(GameDeviceResolutions res, GameDeviceSpeeds speed)
        {
            GameDeviceResoltuion = res;
            GameDeviceSpeed = speed;
        }
    }

    /// <summary>
    /// Preset for WVGA devices. It always pairs that resolution with the Fast speed.
    /// </summary>
    internal class SystemSettingsWVGA : SystemSettings
    {
        public SystemSettingsWVGA()
            :base(GameDeviceResolutions.WVGA, GameDeviceSpeeds.Fast)
        {
        }
        
    }
}
