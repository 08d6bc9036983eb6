/*
 * Declares four named values for when a layout load is fired.
 */
using System.Windows;

namespace Quest.Tuning.Common.Presentation.CommonControls
{
    public enum LoadLayoutFireTime { Custom, Initialized, DataContextChanged, CustomLayoutNameChanged };
}
