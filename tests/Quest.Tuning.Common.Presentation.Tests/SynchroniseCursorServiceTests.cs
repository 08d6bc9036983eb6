/*
 * Verifies that SynchroniseCursorService, composed by MEF from its own type plus exported
 * recording cursor and UI thread classes, forwards each wait-cursor call straight to the cursor
 * when CheckAccess reports the UI thread. Otherwise it routes the call through Invoke. Both
 * recording classes append to one shared list. Its order shows that every Invoke wraps exactly the
 * cursor call that follows it and that the manual-hide flag passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Applications.Services;
using Quest.Tuning.Common.Presentation.Services;
using Xunit;

namespace Quest.Tuning.Common.Presentation.Tests
{
    public class SynchroniseCursorServiceTests
    {
        private readonly List<string> FCalls = new List<string>();
        private readonly UiThread FUiThread;
        private readonly ISynchroniseCursorService FService;

        public SynchroniseCursorServiceTests()
        {
            // The UI thread object must exist before composition because the same instance is
            // exported and later switched by the tests.
            FUiThread = new UiThread(FCalls);
            var container = new CompositionContainer(new TypeCatalog(typeof(SynchroniseCursorService)));
            container.ComposeExportedValue<ICursorService>(new Cursor(FCalls));
            container.ComposeExportedValue<ISynchronizationService>(FUiThread);
            // GetExportedValue throws unless exactly one export matches, so this also checks that
            // the service exports ISynchroniseCursorService.
            FService = container.GetExportedValue<ISynchroniseCursorService>();
        }

        [Fact]
        public void OnTheUiThreadEachCallGoesStraightToTheCursor()
        {
            FUiThread.OnIt = true;

            CallEach();

            Assert.Equal(new[] { "Show", "Show(True)", "Show(False)", "Hide" }, FCalls);
        }

        [Fact]
        public void OffTheUiThreadEachCallIsInvokedThereWithItsFlag()
        {
            // OnIt defaults to false, so here CheckAccess reports another thread.
            CallEach();

            Assert.Equal(new[] { "Invoke", "Show", "Invoke", "Show(True)", "Invoke", "Show(False)", "Invoke", "Hide" }, FCalls);
        }

        private void CallEach()
        {
            FService.ShowWaitCursor();
            FService.ShowWaitCursor(true);
            FService.ShowWaitCursor(false);
            FService.HideWaitCursor();
        }

        #region Helpers

        private class Cursor : ICursorService
        {
            private readonly List<string> FCalls;

            public Cursor(List<string> aCalls)
            {
                FCalls = aCalls;
            }

            public void ShowWaitCursor()
            {
                FCalls.Add("Show");
            }

            public void ShowWaitCursor(bool bolManualHide)
            {
                // Concatenating a bool uses its ToString, so true gives Show(True).
                FCalls.Add("Show(" + bolManualHide + ")");
            }

            public void HideWaitCursor()
            {
                FCalls.Add("Hide");
            }
        }

        private class UiThread : ISynchronizationService
        {
            private readonly List<string> FCalls;

            public UiThread(List<string> aCalls)
            {
                FCalls = aCalls;
            }

            public bool OnIt { get; set; }

            public bool CheckAccess()
            {
                return OnIt;
            }

            public void Invoke(Action aAction)
            {
                // Recorded before the action runs synchronously, so the log shows Invoke ahead of
                // the call it carries.
                FCalls.Add("Invoke");
                aAction();
            }
        }

        #endregion
    }
}
