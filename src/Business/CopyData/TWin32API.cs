/*
 * Declares the user32 functions and structure the copy-data channel uses to answer and post window
 * messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Quest.Tuning.Common.Business
{
    public static class TWin32API
    {
        public const int WM_CLOSE = 0x0010;

        /// <summary>
        /// Sequential layout matches the native COPYDATASTRUCT: pointer-sized dwData, byte count,
        /// data pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// True while the thread handles a message sent by another thread.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InSendMessage();

        /// <summary>
        /// Lets the receiver return a result before it finishes handling the message.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReplyMessage(IntPtr lResult);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
    }
}
