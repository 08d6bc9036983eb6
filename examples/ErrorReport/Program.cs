/*
 * Composes the error handler service with MEF and feeds it, one by one, the text of each file
 * named on the command line. Console versions of the message and log services are listed in the
 * same catalog. The update callback prints a line naming the file, and a false result prints that
 * the file held no report. Trace output is routed to the console, so lines written through Trace
 * appear beside these messages.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Presentation.Services;

namespace ErrorReport
{
    /// <summary>
    /// Reads each file named on the command line and hands its text to the error handler service.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] aArgs)
        {
            // Anything written through System.Diagnostics.Trace, such as TBaseLogMessage lines,
            // now also reaches the console.
            Trace.Listeners.Add(new ConsoleTraceListener());
            // The two console classes carry Export attributes, so listing them here makes their
            // contracts available in this container.
            var catalog = new TypeCatalog(typeof(WpfErrHandlerService), typeof(ConsoleShowMessageService), typeof(ConsoleLogMessageService));
            using (var container = new CompositionContainer(catalog))
            {
                var errHandler = container.GetExportedValue<IWpfErrHandlerService>();
                // With no arguments nothing is read and the program still returns 0.
                foreach (string file in aArgs)
                {
                    bool handled = errHandler.HandleErrorAndExceptionXML(File.ReadAllText(file),
                        aXML => Console.WriteLine("Active page updated with the report from " + file));
                    if (!handled)
                    {
                        Console.WriteLine(file + ": no error or exception report");
                    }
                }
            }
            // The exit code is 0 whatever the files held.
            return 0;
        }
    }

    [Export(typeof(IShowMessageService))]
    internal class ConsoleShowMessageService : IShowMessageService
    {
        /// <summary>
        /// aOwner is not used; only the message is printed.
        /// </summary>
        public void ShowError(object aOwner, string aMessage)
        {
            Console.WriteLine("Shown to the user: " + aMessage);
        }
    }

    [Export(typeof(IWpfLogMessageService))]
    internal class ConsoleLogMessageService : IWpfLogMessageService
    {
        public void HandleException(string aDetail, string aCallStack)
        {
            Console.WriteLine("Exception logged:");
            Console.Write(aDetail);
            Console.WriteLine("Call stack: " + aCallStack);
        }
    }
}
