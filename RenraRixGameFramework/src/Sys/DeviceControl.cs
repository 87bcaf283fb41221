/*
 * Wraps Windows CE coredll calls that keep the device awake and that read or set the display
 * orientation. KeepBacklightOn signals the activity event named in the registry, resets the idle
 * timer and asks for the on power state. GetOrientation and ChangeOrientation both pass
 * ChangeDisplaySettingsEx a DEVMODE that names only the orientation field, the first in test mode
 * to read it and the second to apply it.
 */
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System;

namespace RenraRix.GameFramework.Sys
{
    public class DeviceControl
    {
        /// <summary>
        /// Marshalled field by field in declared order with inline 32-character strings, so the
        /// order and types must match the native display mode structure; moving one field shifts
        /// the offset of every later one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public short dmOrientation;
            public short dmPaperSize;
            public short dmPaperLength;
            public short dmPaperWidth;
            public short dmScale;
            public short dmCopies;
            public short dmDefaultSource;
            public short dmPrintQuality;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmDisplayOrientation;
        }

        /// <summary>
        /// Opened on the first KeepBacklightOn call when the OS major version is above 5, and kept
        /// for later calls.
        /// </summary>
        public EventWaitHandle m_userActivityEvent;

        /// <summary>
        /// This functions Prevents the system from entering an idle mode. The SystemIdleTimerReset function restarts the system idle timer. This function only affects power-managed devices.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern void SystemIdleTimerReset();


        [DllImport("coredll.dll")]
        private static extern int ChangeDisplaySettingsEx(string lpszDeviceName, ref DEVMODE lpDevMode, IntPtr hwnd, int dwflags, IntPtr lParam);

        [DllImport("coredll.dll")]
        private static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        public void KeepBacklightOn()
        {
            if (Environment.OSVersion.Version.Major > 5)
            {
                if (m_userActivityEvent == null)
                {
                    using (RegistryKey gwe = Registry.LocalMachine.OpenSubKey(@"System\GWE"))
                    {
                        object m_userActivityHandle = gwe.GetValue("ActivityEvent");
                        gwe.Close();

                        // Without the registry value the method returns here, so neither the idle
                        // timer nor the power state is touched.
                        if (m_userActivityHandle == null) return;
                        string strEventHandleName = (string)m_userActivityHandle;
                        m_userActivityEvent = new EventWaitHandle(false, EventResetMode.AutoReset, strEventHandleName);
                    }
                }

                // Setting this auto-reset event reports user activity to the system ahead of the
                // idle timer reset.
                m_userActivityEvent.Set();
                SystemIdleTimerReset();
            }
            else
            {
                SystemIdleTimerReset();

            }
            SystemIdleTimerReset();

            // force the power state to activate the display
            SetSystemPowerState(null, (int)SystemCtrl.PowerState.POWER_STATE_ON, 4096);
        }

        public int GetOrientation()
        {
            DEVMODE dm = new DEVMODE();
            // dmSize tells the device how large the passed structure is.
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            // With the test flag (CDS_TEST) the device fills in the orientation field that
            // dmFields names instead of changing it.
            dm.dmFields = 0x800000;
            ChangeDisplaySettingsEx(null, ref dm, IntPtr.Zero, 2, IntPtr.Zero);
            return dm.dmDisplayOrientation;
        }
        public void ChangeOrientation(int rotationmode)
        {
            DEVMODE dm = new DEVMODE();
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            dm.dmFields = 0x800000;
            dm.dmDisplayOrientation = rotationmode;
            // Unlike GetOrientation this call passes no flags, so the orientation in rotationmode
            // is applied rather than read.
            ChangeDisplaySettingsEx(null, ref dm, IntPtr.Zero, 0, IntPtr.Zero);
        }

    }
}
