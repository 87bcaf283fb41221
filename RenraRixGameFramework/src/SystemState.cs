using RenraRix.GameFramework.Sys;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// Plain static storage: setting these values changes no device state. Volume here is separate
    /// from the Sound.Volume used by GameFrameworkStatics.Soundvolume.
    /// </summary>
    public static class SystemState
    {
        /// <summary>
        /// This property gets or sets the bluetooth on the device on or off.
        /// (Not if the device has Bluetooth is determend by the SenseAPI)
        /// </summary>
        static bool _bluettoth;
        public static bool Bluettooth
        {
            get { return SystemState._bluettoth; }
            set { SystemState._bluettoth = value; }
        }

        /// <summary>
        /// Gets or sets the Volume of the game
        /// </summary>
        static SoundVolumes _volume;
        public static SoundVolumes Volume
        {
            get { return SystemState._volume; }
            set { SystemState._volume = value; }
        }

        /// <summary>
        /// Kept as a raw int with no range check.
        /// </summary>
        static int _windoworientaion;
        public static int WindowOrientation
        {
            get { return SystemState._windoworientaion; }
            set { SystemState._windoworientaion = value; }
        }

    }
}
