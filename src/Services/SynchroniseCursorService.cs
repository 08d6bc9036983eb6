/*
 * Forwards wait-cursor show and hide calls to an injected cursor service so that each call runs on
 * the thread the synchronization service owns. Every method first asks CheckAccess. On that thread
 * it calls the cursor service directly, and from any other thread it sends the same call through
 * Invoke. MEF creates one shared instance and passes both services in through the importing
 * constructor.
 */
using System.ComponentModel.Composition;
using System.Windows;

using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Applications.Services;

namespace Quest.Tuning.Common.Presentation.Services
{
    [Export(typeof (ISynchroniseCursorService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SynchroniseCursorService : ISynchroniseCursorService
    {
        readonly ICursorService FCursorService;
        readonly ISynchronizationService FSynchronizationService;

        [ImportingConstructor]
        public SynchroniseCursorService(ICursorService aCursorService, ISynchronizationService aSynchroniseService)
        {
            this.FCursorService = aCursorService;
            this.FSynchronizationService = aSynchroniseService;
        }

        public void ShowWaitCursor()
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorService.ShowWaitCursor();
            }
            else
            {
                FSynchronizationService.Invoke(new System.Action(FCursorService.ShowWaitCursor));
            }
        }

        public void ShowWaitCursor(bool bolManualHide)
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorService.ShowWaitCursor(bolManualHide);
            }
            else
            {
                // The lambda captures bolManualHide because a method group converts to
                // System.Action only for a call with no parameters.
                FSynchronizationService.Invoke(new System.Action(() => FCursorService.ShowWaitCursor(bolManualHide)));
            }
        }

        public void HideWaitCursor()
        {
            if (FSynchronizationService.CheckAccess())
            {
                FCursorService.HideWaitCursor();
            }
            else
            {
                FSynchronizationService.Invoke(new System.Action(FCursorService.HideWaitCursor));
            }
        }
    }
}
