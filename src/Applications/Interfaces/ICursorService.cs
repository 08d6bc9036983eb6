namespace Quest.Tuning.Common.Applications.Interfaces
{
    /// <summary>
    /// Shows and hides the wait cursor; with bolManualHide true it stays until HideWaitCursor.
    /// </summary>
    public interface ICursorService
    {
        void ShowWaitCursor();

        void ShowWaitCursor(bool bolManualHide);

        void HideWaitCursor();
    }

    /// <summary>
    /// The wait cursor for callers on any thread.
    /// </summary>
    public interface ISynchroniseCursorService
    {
        void ShowWaitCursor();

        void ShowWaitCursor(bool bolManualHide);

        void HideWaitCursor();
    }
}
