using System;
using System.ComponentModel;
using DevExpress.Xpf.Grid;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Quest.Tuning.Common.Presentation.Extensions
{
    /// <summary>
    /// Convert the text to a correct control name.
    /// </summary>
    public partial class NameHelper
    {
        /// <summary>
        /// The name to convert to a correct control name.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.RegisterAttached(
            "Name", typeof(string), typeof(NameHelper), new UIPropertyMetadata(string.Empty, OnNamePropertyChanged));

        /// <summary>
        /// The property getter method.
        /// </summary>
        /// <param name="obj">The object dependency.</param>
        /// <returns>The name set on the object.</returns>
        [AttachedPropertyBrowsableForType(typeof(GridColumn))]
        [Description("Convert the text to a correct control name.")]
        [Category("Quest")]
        public static string GetName(DependencyObject obj)
        {
            // Calls GetValue on obj directly, so obj must not be null.
            return (string)obj.GetValue(NameProperty);
        }

        /// <summary>
        /// The property setter method.
        /// </summary>
        /// <param name="obj">The object dependency.</param>
        /// <param name="value">The property new value.</param>
        public static void SetName(DependencyObject obj, string value)
        {
            // WPF raises OnNamePropertyChanged only when the new value differs from the current
            // one. Setting the same name again does nothing.
            obj.SetValue(NameProperty, value);
        }
    }
}
