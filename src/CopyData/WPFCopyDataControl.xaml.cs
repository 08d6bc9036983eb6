/*
 * Receives WM_COPYDATA messages from another process through a WPF window and routes them to a
 * shared TBaseCopyData object. When the window loads, WndProc is hooked into its HwndSource, and
 * the hook is removed when the window closes. Get_COPYDATA_Message decodes each payload, picks an
 * encoding from its byte-order mark, and builds a TXmlMessage from the payload and dwData. It then
 * records a handshake, runs a command, or forwards progress and completion messages. BaseCopyData
 * must be assigned before any message arrives.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Text;

using Quest.Tuning.Common.Business;

namespace Quest.Tuning.Common.Presentation.CopyData
{
    [Export(typeof(ICopyDataControl))]
    [ToolboxItem(false)]
    public partial class TWPFCopyDataControl : Window, ICopyDataControl
    {
        public const int WM_COPYDATA = 0x004A;

        private TBaseCopyData FBaseCopyData;
        
        /// <summary>
        /// Created in Window_Loaded_1, so Handle and the WM_CLOSE post have a window handle only
        /// after the window has loaded.
        /// </summary>
        private WindowInteropHelper WPFHelper;
        private HwndSource src;

        private IntPtr Get_COPYDATA_Message(IntPtr wParam, IntPtr lParam)
        {
            IntPtr result = IntPtr.Zero;
            int Res = 0;

            // lParam of WM_COPYDATA points to a COPYDATASTRUCT owned by the sender, so the payload
            // is copied into a managed array before it is used.
            TWin32API.COPYDATASTRUCT copyData = (TWin32API.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(TWin32API.COPYDATASTRUCT));

            Byte[] bytes = new Byte[copyData.cbData];
            Marshal.Copy(copyData.lpData, bytes, 0, copyData.cbData);

            Encoding enc;
            string data = String.Empty;
            // An empty payload leaves data as String.Empty and skips encoding detection.
            if (copyData.cbData > 0)
            {
                if ((bytes[0] == 0xFF) && (bytes[1] == 0xFE))
                {
                    enc = Encoding.Unicode;
                }
                else if ((bytes[0] == 0xFE) && (bytes[1] == 0xFF))
                {
                    enc = Encoding.BigEndianUnicode;
                }
                else if ((bytes[0] == 0xEF) && (bytes[1] == 0xBB) && (bytes[2] == 0xBF))
                {
                    enc = Encoding.UTF8;
                }
                else
                {
                    // A payload without a recognised byte-order mark is read as UTF-16
                    // little-endian, the same as an FF FE mark.
                    enc = Encoding.Unicode;
                }
                data = enc.GetString(bytes);
            }

            // dwData carries the message kind as an integer and is cast straight to TMsgType.
            TXmlMessage xmsg = new TXmlMessage((TMsgType)copyData.dwData.ToInt32(), data);

            if (xmsg.MsgType == TMsgType.Handshake)
            {
                // Replying at once frees a sender blocked in SendMessage before the handshake
                // state is changed; a reply of zero is what the sender gets.
                if (TWin32API.InSendMessage())
                {
                    TWin32API.ReplyMessage(IntPtr.Zero);
                }

                // By WM_COPYDATA convention, wParam is the sending window's handle, which is
                // stored as the handle to talk back to.
                FBaseCopyData.TargetHandle = wParam;
                FBaseCopyData.HandshakeStatus = TInitialHandshake.Done;
            }
            else if (xmsg.MsgType == TMsgType.ExecuteNonDispatch)
            {
                // The handler's integer result is both returned from the hook and passed to
                // ReplyMessage, so a sender blocked in SendMessage gets it either way.
                Res = FBaseCopyData.OnExecuteNonDispatch(xmsg.Xml);
                result = new IntPtr(Res);

                if (TWin32API.InSendMessage())
                {
                    TWin32API.ReplyMessage(new IntPtr(Res));
                }
            }
            else if ((xmsg.MsgType == TMsgType.Progress) || (xmsg.MsgType == TMsgType.Complete))
            {
                // When a queue exists, messages are pushed to it; only without a queue are
                // OnProgress and OnComplete called directly on this thread.
                if (FBaseCopyData.MessageQueue != null)
                {
                    FBaseCopyData.MessageQueue.Push(xmsg);
                }
                else
                {
                    if (xmsg.MsgType == TMsgType.Progress)
                    {
                        FBaseCopyData.OnProgress(xmsg.Xml);
                    }
                    else
                    {
                        FBaseCopyData.OnComplete(xmsg.Xml);
                    }
                }
                result = new IntPtr(1);

                if (TWin32API.InSendMessage())
                {
                    TWin32API.ReplyMessage(new IntPtr(1));
                }
            }
            else if (xmsg.MsgType == TMsgType.HandShake_ForeceExit_Query)
            {
                if (TWin32API.InSendMessage())
                {
                    TWin32API.ReplyMessage(IntPtr.Zero);
                }

                // The reply comes first, then WM_CLOSE is posted (not sent) to the owner window,
                // so the sender is not held while the owner closes.
                TWin32API.PostMessage(WPFHelper.Owner, TWin32API.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
            else if (xmsg.MsgType == TMsgType.Handshake_Query)
            { }
            else if (xmsg.MsgType == TMsgType.TCBaseAlive_Query)
            { }

            return result;
        }
    
        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // Only WM_COPYDATA is marked handled; every other message returns zero with
                // handled left false, so WPF still processes it.
                handled = true;
                return Get_COPYDATA_Message(wParam, lParam);
            }
            else
            {
                return IntPtr.Zero;
            }
        }

        [ImportingConstructor]
        public TWPFCopyDataControl()
        {
            InitializeComponent();
            this.IsTabStop = false;
        }        

        public IntPtr Handle
        {
            get { return WPFHelper.Handle; }
        }

        public TBaseCopyData BaseCopyData
        {
            get { return FBaseCopyData; }
            set { FBaseCopyData = value; }
        }
        public object ParentControl
        {
            get { return this.Owner; }
            // Any value that is not a Window sets Owner to null.
            set { this.Owner = value as Window; }
        }

        public string Text
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            WPFHelper = new WindowInteropHelper(this);
            src = HwndSource.FromHwnd(WPFHelper.Handle);
            src.AddHook(WndProc);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            src.RemoveHook(WndProc);
        }

        #region ICopyDataControl Members

        void ICopyDataControl.Show()
        {
            this.Show();
        }

        void ICopyDataControl.Close()
        {
            this.Close();
        }

        #endregion
    }
}
