using System.Collections;
using System.ComponentModel;

namespace Quest.Tuning.Common.Applications
{
    /// <summary>
    /// An entry of a breadcrumb trail with the entries below it.
    /// </summary>
    public interface IBreadcrumbItem
    {
        IList BreadcrumbSubItemList { get; }

        /// <summary>
        /// A copy of the entry for a history step, or null when it cannot be copied.
        /// </summary>
        IBreadcrumbItem RebuildBreadcrumbItem();
    }

    /// <summary>
    /// An entry that can be deleted; it raises PropertyChanged for Deleted.
    /// </summary>
    public interface IDeletableBreadcrumbItem : IBreadcrumbItem, INotifyPropertyChanged
    {
        bool Deleted { get; }
    }
}
