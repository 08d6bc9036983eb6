using System;

namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// One end of a copy-data channel: the program that uses the library derives from it and
    /// hands it to the window that receives the messages.
    /// </summary>
    public abstract class TBaseCopyData
    {
        /// <summary>
        /// The window at the other end, known once the handshake is done.
        /// </summary>
        public IntPtr TargetHandle { get; set; }

        public TInitialHandshake HandshakeStatus { get; set; }

        /// <summary>
        /// When set, progress and completion messages are queued here instead of being handled at
        /// once.
        /// </summary>
        public TXmlMessageQueue MessageQueue { get; set; }

        public abstract int OnExecuteNonDispatch(string aXml);

        public abstract void OnProgress(string aXml);

        public abstract void OnComplete(string aXml);
    }
}
