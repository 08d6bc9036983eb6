using System.Waf.Applications;

namespace Quest.Tuning.Common.Applications.Tab
{
    /// <summary>
    /// The view of the main tabs with their search and help header.
    /// </summary>
    public interface ITabView : IView
    {
    }
}
