/*
 * Shows and clears a process-wide wait cursor by setting Mouse.OverrideCursor. A single instance
 * is shared through MEF. Unless manual hiding is requested, the cursor clears itself once the
 * dispatcher goes idle.
 */
using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Applications;

using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;
using System;
using System.ComponentModel.Composition;

namespace Quest.Tuning.Common.Presentation.Services
{
    [Export(typeof(ICursorService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CursorService : ICursorService
    {
        private bool IsBusy = false;
        private void SetBusyState(bool busy, bool bolManualHide)
        {
            // Repeated calls with the current state do nothing, so calling show twice creates no
            // second timer.
            if (busy != IsBusy)
            {
                IsBusy = busy;
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy && !bolManualHide)
                {
                    // This constructor starts the timer at once. With a zero interval and
                    // ApplicationIdle priority, it ticks after pending UI work finishes.
                    new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick, Application.Current.Dispatcher);
                }
            }
        }

        #region ICursorService
        public void ShowWaitCursor()
        {
            SetBusyState(true, false);
        }

        public void ShowWaitCursor(bool bolManualHide)
        {
            SetBusyState(true, bolManualHide);
        }

        public void HideWaitCursor()
        {
            SetBusyState(false, false);
        }
        #endregion

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;
            if (timer != null)
            {
                SetBusyState(false, false);
                // Stopping the timer makes it fire only once per busy period.
                timer.Stop();
            }
        }
    }
}
