using System;

namespace Quest.Tuning.Common.Applications.Services
{
    /// <summary>
    /// The UI thread; the program that uses the library hands it in.
    /// </summary>
    public interface ISynchronizationService
    {
        /// <summary>
        /// True on the UI thread.
        /// </summary>
        bool CheckAccess();

        /// <summary>
        /// Runs the action on the UI thread.
        /// </summary>
        void Invoke(Action aAction);
    }
}
