/*
 * Writes log lines through System.Diagnostics.Trace. Each public method hands Write a level word,
 * and Write joins it with the category to form the Trace category, so a line reads "Error
 * Exception: text" in Trace's category-colon-message form.
 */
using System;
using System.Diagnostics;

namespace Quest.Tuning.Common.Business.DebugLog
{
    public enum LogCategory
    {
        Email,
        Exception
    }

    /// <summary>
    /// Writes log lines to System.Diagnostics.Trace, each under its level and category.
    /// </summary>
    public static class TBaseLogMessage
    {
        public static void SendLog(LogCategory aCategory, string aMessage)
        {
            Write("Log", aCategory, aMessage);
        }

        public static void SendError(LogCategory aCategory, string aMessage)
        {
            Write("Error", aCategory, aMessage);
        }

        public static void SendException(LogCategory aCategory, Exception aException)
        {
            // Exception.ToString gives type, message and stack trace together.
            Write("Exception", aCategory, aException.ToString());
        }

        private static void Write(string aLevel, LogCategory aCategory, string aMessage)
        {
            // Goes to every listener currently in Trace.Listeners.
            Trace.WriteLine(aMessage, aLevel + " " + aCategory);
        }
    }
}
