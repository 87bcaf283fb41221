using System;

namespace RenraRix.GameFramework.SystemCtrl
{
    /// <summary>
    /// PowerState flags
    /// </summary>
    [Flags()]
    enum PowerState
    {
        /// <summary>System is on</summary>
        POWER_STATE_ON = 0x00010000,
        /// <summary>System is off</summary>
        POWER_STATE_OFF = 0x00020000,
        /// <summary>System is critical really low battery
        /// </summary>
        POWER_STATE_CRITICAL = 0x00040000,
        /// <summary>System is booting</summary>
        POWER_STATE_BOOT = 0x00080000,
        /// <summary>IDLE mode</summary>
        POWER_STATE_IDLE = 0x00100000,
        /// <summary>Suspended mode</summary>
        POWER_STATE_SUSPEND = 0x00200000,
        /// <summary>Reset</summary>
        POWER_STATE_RESET = 0x00800000,
    }
}
