/*
 * Starts the device vibration through aygshell.
 */
using System;
using System.Runtime.InteropServices;
namespace RenraRix.GameFramework.Sys
{
    class Vibration
    {
        [DllImport("aygshell")]
        public static extern int Vibrate(uint cvn, IntPtr rgvn, uint fRepeat, uint dwTimeout);

        /// <summary>
        /// Passes no vibration notes and the largest repeat and timeout values.
        /// </summary>
        public static int Vibrate()
        {
            return Vibration.Vibrate(0, IntPtr.Zero, uint.MaxValue, uint.MaxValue);
        }
    }
}
