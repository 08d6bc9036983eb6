/*
 * Tests the error handler service composed through MEF. The service type comes from a catalog, and
 * recording versions of the show and log services are handed in as values, while a Trace listener
 * captures the log. The assertions pin which sink each report reaches. Error reports update the
 * page, show their message and are traced. Exception reports reach only the log service. Text that
 * is no report returns false and reaches nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Presentation.Services;
using Xunit;

// Error reports live in one static TErrHandler and the log in the global Trace listeners.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quest.Tuning.Common.Presentation.Tests
{
    public class ErrorReportTests : IDisposable
    {
        /// <summary>
        /// The tests compare FLog.Text with the log they expect.
        /// </summary>
        private readonly RecordingListener FLog = new RecordingListener();
        private readonly List<string> FShown = new List<string>();
        private readonly List<string> FLoggedExceptions = new List<string>();
        private readonly List<string> FUpdatedPages = new List<string>();
        private readonly IWpfErrHandlerService FService;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own lists, listener and
        /// container.
        /// </summary>
        public ErrorReportTests()
        {
            Trace.Listeners.Add(FLog);
            // Only the service type is in the catalog; the two services are handed in as instances
            // so the test keeps the lists they write to.
            var container = new CompositionContainer(new TypeCatalog(typeof(WpfErrHandlerService)));
            container.ComposeExportedValue<IShowMessageService>(new ShowMessages(FShown));
            container.ComposeExportedValue<IWpfLogMessageService>(new LogMessages(FLoggedExceptions));
            FService = container.GetExportedValue<IWpfErrHandlerService>();
        }

        public void Dispose()
        {
            // Trace.Listeners is global, so the listener is removed to keep it from collecting
            // other tests' lines.
            Trace.Listeners.Remove(FLog);
        }

        [Fact]
        public void ErrorReportUpdatesPageLogsAndShowsItsMessage()
        {
            const string report = "<ErrorReport Type=\"Error\"><Class>TPlanPage</Class><Method>Refresh</Method>"
                + "<Module></Module><Message>The plan is out of date.</Message></ErrorReport>";

            // List.Add matches TProcessUpdateActivePage, so each page update is recorded with the
            // text it received.
            Assert.True(FService.HandleErrorAndExceptionXML(report, FUpdatedPages.Add));

            // The callback is expected to get the whole report text unchanged.
            Assert.Equal(new[] { report }, FUpdatedPages);
            Assert.Equal(new[] { "The plan is out of date." }, FShown);
            Assert.Empty(FLoggedExceptions);
            string log = FLog.Text.ToString();
            // "Error Exception:" is the Error level and the Exception category as
            // TBaseLogMessage.Write joins them; StartsWith also means nothing was traced before
            // this line.
            Assert.StartsWith("Error Exception: Error happens at", log);
            Assert.Contains("Class  : TPlanPage", log);
            Assert.Contains("Method : Refresh", log);
            Assert.Contains("Message: The plan is out of date.", log);
            // The empty Module element is expected to leave out the Module line.
            Assert.DoesNotContain("Module", log);
        }

        [Fact]
        public void ExceptionReportGoesToTheLogServiceWithItsCallStack()
        {
            const string report = "<ErrorReport Type=\"Exception\"><Class>TSession</Class><Method>Open</Method>"
                + "<Module>Tuning</Module><Message>Connection lost</Message><CallStack>at TSession.Open</CallStack></ErrorReport>";

            Assert.True(FService.HandleErrorAndExceptionXML(report, FUpdatedPages.Add));

            // The detail lines are joined by Environment.NewLine with no trailing break; the "|"
            // comes from LogMessages, so the call stack is expected as a separate argument.
            string expected = "Exception happens at" + Environment.NewLine + "Class  : TSession" + Environment.NewLine
                + "Method : Open" + Environment.NewLine + "Module : Tuning" + Environment.NewLine
                + "Message: Connection lost" + Environment.NewLine + "|at TSession.Open";
            Assert.Equal(new[] { expected }, FLoggedExceptions);
            Assert.Empty(FShown);
            Assert.Empty(FUpdatedPages);
        }

        /// <summary>
        /// Empty, null, plain text, a wrong root name and an unknown Type, each matching an early
        /// return of TErrHandler.LoadXML.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData(null)]
        [InlineData("The plan is out of date.")]
        [InlineData("<Report Type=\"Error\"><Message>m</Message></Report>")]
        [InlineData("<ErrorReport Type=\"Warning\"><Message>m</Message></ErrorReport>")]
        public void TextThatIsNoReportIsRefusedAndReachesNothing(string aText)
        {
            Assert.False(FService.HandleErrorAndExceptionXML(aText, FUpdatedPages.Add));

            Assert.Empty(FUpdatedPages);
            Assert.Empty(FShown);
            Assert.Empty(FLoggedExceptions);
            // No Trace output is expected either.
            Assert.Equal(string.Empty, FLog.Text.ToString());
        }

        [Fact]
        public void UnhandledErrorIsReportedOnlyByHandleError()
        {
            // With false as the last argument, nothing is expected to be shown yet.
            FService.SetErrorMessage("TPlanPage", "Refresh", "Tuning", "The plan is out of date.", false);
            Assert.Empty(FShown);

            FService.HandleError();

            Assert.Equal(new[] { "The plan is out of date." }, FShown);
            // The module given here is expected in the traced lines.
            Assert.Contains("Module : Tuning", FLog.Text.ToString());
        }

        [Fact]
        public void HandleErrorIgnoresAReportThatIsNoError()
        {
            // An exception report is set first, so HandleError is expected to find no error to
            // report.
            FService.SetExceptionMessage("TSession", "Open", "Tuning", "Connection lost", false, "at TSession.Open");

            FService.HandleError();

            Assert.Empty(FShown);
            Assert.Empty(FLoggedExceptions);
            Assert.Equal(string.Empty, FLog.Text.ToString());
        }

        #region Helpers

        private class ShowMessages : IShowMessageService
        {
            private readonly List<string> FMessages;

            public ShowMessages(List<string> aMessages)
            {
                FMessages = aMessages;
            }

            public void ShowError(object aOwner, string aMessage)
            {
                FMessages.Add(aMessage);
            }
        }

        private class LogMessages : IWpfLogMessageService
        {
            private readonly List<string> FExceptions;

            public LogMessages(List<string> aExceptions)
            {
                FExceptions = aExceptions;
            }

            public void HandleException(string aDetail, string aCallStack)
            {
                // Detail and call stack are joined with "|" so one string holds both.
                FExceptions.Add(aDetail + "|" + aCallStack);
            }
        }

        #endregion
    }
}
