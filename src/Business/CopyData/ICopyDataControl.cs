using System;

namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// The window that receives copy-data messages for a TBaseCopyData.
    /// </summary>
    public interface ICopyDataControl
    {
        IntPtr Handle { get; }

        TBaseCopyData BaseCopyData { get; set; }

        object ParentControl { get; set; }

        string Text { get; set; }

        void Show();

        void Close();
    }
}
