using System.ComponentModel.Composition;
using System.Windows;

using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Applications.Services;

namespace Quest.Tuning.Common.Presentation.Services
{
    /// <summary>
    /// Lets background threads change the cursor. Each call runs on the UI thread: directly when
    /// already there, otherwise marshalled through the synchronisation service.
    /// </summary>
    [Export(typeof (ISynchroniseCursorService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SynchroniseCursorService : ISynchroniseCursorService
    {
        readonly ICursorService FCursorSerivce;
        readonly ISynchronizationService FSynchronizationService;

        [ImportingConstructor]
        public SynchroniseCursorService(ICursorService aCursorSerice, ISynchronizationService aSynchroniseService)
        {
            this.FCursorSerivce = aCursorSerice;
            this.FSynchronizationService = aSynchroniseService;
        }

        public void ShowWaitCursor()
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorSerivce.ShowWaitCursor();
            }
            else
            {
                FSynchronizationService.Invoke(new System.Action(FCursorSerivce.ShowWaitCursor));
            }
        }

        public void ShowWaitCursor(bool bolManualHide)
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorSerivce.ShowWaitCursor(bolManualHide);
            }
            else
            {
                // The lambda captures the flag, so the marshalled call receives the same value.
                FSynchronizationService.Invoke(new System.Action(() => FCursorSerivce.ShowWaitCursor(bolManualHide)));
            }
        }

        public void HideWaitCursor()
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorSerivce.HideWaitCursor();
            }
            else
            {
                FSynchronizationService.Invoke(new System.Action(FCursorSerivce.HideWaitCursor));
            }
        }
    }
}
