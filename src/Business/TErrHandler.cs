/*
 * Keeps one process-wide report in static properties. LoadXML fills it from report XML, the Set
 * methods fill it directly, and Clear resets it to None with empty texts. Every write goes through
 * SetReport, which turns null into empty text, so the text properties are never null. Since the
 * state is static, each reader sees whatever the last writer left, and text that is no report
 * leaves that state as it was.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// None is the enum's default, so Type reads None before any report is set.
    /// </summary>
    public enum TErrType
    {
        None,
        Error,
        Exception
    }

    /// <summary>
    /// Updates the active page with the report that caused it.
    /// </summary>
    public delegate void TProcessUpdateActivePage(string aXML);

    /// <summary>
    /// Holds the one current error or exception report. A report travels as
    /// &lt;ErrorReport Type="Error|Exception"&gt; with the elements Class, Method, Module, Message
    /// and CallStack.
    /// </summary>
    public static class TErrHandler
    {
        #region Const

        private const string C_Report = "ErrorReport";
        private const string C_Type = "Type";

        #endregion

        #region Properties

        public static TErrType Type { get; private set; }

        public static string Class { get; private set; } = String.Empty;

        public static string Method { get; private set; } = String.Empty;

        public static string Module { get; private set; } = String.Empty;

        public static string Message { get; private set; } = String.Empty;

        public static string CallStack { get; private set; } = String.Empty;

        #endregion

        #region Public

        public static void Clear()
        {
            SetReport(TErrType.None, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
        }

        /// <summary>
        /// Text that is no report, empty text included, leaves the current report as it is.
        /// </summary>
        public static void LoadXML(string aXML)
        {
            XElement report;
            try
            {
                // Parse(null) would throw ArgumentNullException; empty text instead throws
                // XmlException and takes the same return as malformed text.
                report = XElement.Parse(aXML ?? String.Empty);
            }
            catch (XmlException)
            {
                return;
            }

            // The XName compares with the plain name, so an ErrorReport root in an XML namespace
            // does not match and is ignored.
            if (report.Name != C_Report)
            {
                return;
            }

            TErrType type;
            // A missing Type attribute casts to null and falls to default; the match is
            // case-sensitive, so "error" is refused too.
            switch ((string)report.Attribute(C_Type))
            {
                case "Error":
                    type = TErrType.Error;
                    break;
                case "Exception":
                    type = TErrType.Exception;
                    break;
                default:
                    return;
            }

            // Only direct child elements are read, and missing ones become empty: for the report
            // with Type="Error" and only a Message element m, Type is Error, Message is m and the
            // rest is empty.
            SetReport(type, ReadField(report, "Class"), ReadField(report, "Method"), ReadField(report, "Module"),
                ReadField(report, "Message"), ReadField(report, "CallStack"));
        }

        public static void SetErrorMessage(string aClass, string aMethod, string aModule, string aMessage)
        {
            // An error report carries no call stack, so any stack from a previous report is
            // cleared.
            SetReport(TErrType.Error, aClass, aMethod, aModule, aMessage, String.Empty);
        }

        public static void SetExceptionMessage(string aClass, string aMethod, string aModule, string aMessage, string aCallStack)
        {
            SetReport(TErrType.Exception, aClass, aMethod, aModule, aMessage, aCallStack);
        }

        #endregion

        #region Private

        private static string ReadField(XElement aReport, string aName)
        {
            // The string cast gives the element's text, empty for an empty element and null for a
            // missing one.
            return (string)aReport.Element(aName) ?? String.Empty;
        }

        /// <summary>
        /// All six values are replaced together, so no field keeps a value from the previous
        /// report.
        /// </summary>
        private static void SetReport(TErrType aType, string aClass, string aMethod, string aModule, string aMessage, string aCallStack)
        {
            Type = aType;
            Class = aClass ?? String.Empty;
            Method = aMethod ?? String.Empty;
            Module = aModule ?? String.Empty;
            Message = aMessage ?? String.Empty;
            CallStack = aCallStack ?? String.Empty;
        }

        #endregion
    }
}
