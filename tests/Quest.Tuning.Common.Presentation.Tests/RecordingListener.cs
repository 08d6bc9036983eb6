using System.Diagnostics;
using System.Text;

namespace Quest.Tuning.Common.Presentation.Tests
{
    /// <summary>
    /// Keeps what is written to Trace while a test runs.
    /// </summary>
    internal class RecordingListener : TraceListener
    {
        public StringBuilder Text { get; } = new StringBuilder();

        public override void Write(string aMessage)
        {
            Text.Append(aMessage);
        }

        public override void WriteLine(string aMessage)
        {
            Text.AppendLine(aMessage);
        }
    }
}
