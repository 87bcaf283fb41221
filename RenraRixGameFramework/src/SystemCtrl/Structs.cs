/*
 * Interop layouts for message-queue options and power-broadcast messages, with POWER_BROADCAST
 * reading its fields from a raw byte buffer at fixed offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace RenraRix.GameFramework.SystemCtrl
{
    [StructLayout(LayoutKind.Sequential)]
    internal class MSGQUEUEOPTIONS
    {
        public int dwSize;
        public int dwFlags;
        public int dwMaxMessages;
        public int cbMaxMessage;
        public int bReadAccess;

        public MSGQUEUEOPTIONS()
        {
            // Five sequential 4-byte ints make this 20.
            dwSize = Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
            dwFlags = 0;
            dwMaxMessages = 20;
            cbMaxMessage = 100;
            bReadAccess = 0;
        }
    }

    internal class POWER_BROADCAST
    {
        private byte[] m_data;

        public POWER_BROADCAST(int size)
        {
            m_data = new byte[size];
        }

        public byte[] Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// The header is three 4-byte ints: the message at 0, the flags at 4 and the payload length
        /// at 8.
        /// </summary>
        public PowerEventType Message
        {
            get { return (PowerEventType)BitConverter.ToInt32(m_data, 0); }
        }

        public PowerState Flags
        {
            get { return (PowerState)BitConverter.ToInt32(m_data, 4); }
        }

        public int Length
        {
            get { return BitConverter.ToInt32(m_data, 8); }
        }

        public byte[] SystemPowerState
        {
            get
            {
                // Copies Length bytes from offset 12, so the buffer must hold at least 12 + Length
                // bytes or BlockCopy throws.
                byte[] bytes = new byte[Length];
                Buffer.BlockCopy(m_data, 12, bytes, 0, Length);
                return bytes;
            }
        }
    }
}
