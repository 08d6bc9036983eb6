using System.Collections.Concurrent;

namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// The kinds of copy-data message; a message carries its kind in dwData.
    /// </summary>
    public enum TMsgType
    {
        Handshake,
        Handshake_Query,
        HandShake_ForeceExit_Query,
        TCBaseAlive_Query,
        ExecuteNonDispatch,
        Progress,
        Complete
    }

    public enum TInitialHandshake
    {
        Waiting,
        Done
    }

    public class TXmlMessage
    {
        public TXmlMessage(TMsgType aMsgType, string aXml)
        {
            MsgType = aMsgType;
            Xml = aXml;
        }

        public TMsgType MsgType { get; private set; }

        public string Xml { get; private set; }
    }

    /// <summary>
    /// Progress and completion messages wait here, first in first out, for the thread that reads
    /// them.
    /// </summary>
    public class TXmlMessageQueue : ConcurrentQueue<TXmlMessage>
    {
        public void Push(TXmlMessage aMessage)
        {
            Enqueue(aMessage);
        }
    }
}
