/*
 * Event kinds as single-bit flags, so several can be combined with bitwise OR.
 */
using System;

namespace RenraRix.GameFramework.SystemCtrl
{
    [Flags]
    enum PowerEventType
    {
        PBT_TRANSITION = 0x0001,
        PBT_RESUME = 0x0002,
        PBT_POWERSTATUSCHANGE = 0x0004,
        PBT_POWERINFOCHANGE = 0x0008,
    }
}
