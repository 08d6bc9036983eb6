/*
 * A window form of the warning view, with the same three string dependency properties. Here the
 * constructor fills them in rather than leaving them to the caller. After InitializeComponent has
 * loaded the markup, the product name comes from ApplicationInfo.ProductName, and the two version
 * strings are fixed literals for the full 4.0 framework. Because they are dependency properties,
 * bindings in the markup are told about these values when they are set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Waf.Applications;

namespace Quest.Tuning.Common.Presentation.Views
{
    /// <summary>
    /// Warning message about incorrect Framework version
    /// </summary>
    public partial class FrameworkWarningWindow : Window
    {
        #region Dependency Properties

        /// <summary>
        /// Empty-string defaults match the user control, but the constructor overwrites all three
        /// before the window can be shown.
        /// </summary>
        public static readonly DependencyProperty OptimizeNameProperty =
            DependencyProperty.Register("OptimizeName", typeof(string), typeof(FrameworkWarningWindow), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FrameworkVersionNameProperty =
            DependencyProperty.Register("FrameworkVersionName", typeof(string), typeof(FrameworkWarningWindow), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FrameworkVersionNumberProperty =
            DependencyProperty.Register("FrameworkVersionNumber", typeof(string), typeof (FrameworkWarningWindow),
                                        new PropertyMetadata(string.Empty));

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FrameworkWarningWindow class.
        /// </summary>
        public FrameworkWarningWindow()
        {
            InitializeComponent();
            // ApplicationInfo from WPF Application Framework supplies the running application's
            // product name, so every product that shows this window gets its own name without
            // passing it in.
            OptimizeName = ApplicationInfo.ProductName;
            // These literals are fixed in code, so a caller that wants other text must set the
            // properties after construction.
            FrameworkVersionName = "4.0 full";
            FrameworkVersionNumber = "4.0.30319";
        }

        #endregion


        #region Public Properties

        public string OptimizeName
        {
            get { return (string)GetValue(OptimizeNameProperty); }
            set { SetValue(OptimizeNameProperty, value); }
        }

        public string FrameworkVersionName
        {
            get { return (string)GetValue(FrameworkVersionNameProperty); }
            set { SetValue(FrameworkVersionNameProperty, value); }
        }

        public string FrameworkVersionNumber
        {
            get { return (string)GetValue(FrameworkVersionNumberProperty); }
            set { SetValue(FrameworkVersionNumberProperty, value); }
        }

        #endregion
    }
}
