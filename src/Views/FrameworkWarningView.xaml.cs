/*
 * A user control for a warning that keeps a product name and two framework version strings in
 * dependency properties for its markup to bind to. At run time all three start as empty strings.
 * In design mode the constructor sets two of them to placeholder text so the designer has
 * something to show. The RequestNavigate handler opens the target of the sending hyperlink through
 * the shell and marks the event handled, even when starting the process fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quest.Tuning.Common.Presentation;

namespace Quest.Tuning.Common.Presentation.Views
{

    /// <summary>
    /// Warning message about incorrect Framework version
    /// </summary>
    public partial class FrameworkWarningView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// All three properties default to an empty string, so bindings read "" rather than null
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty OptimizeNameProperty =
            DependencyProperty.Register("OptimizeName", typeof(string), typeof(FrameworkWarningView), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FrameworkVersionNameProperty =
            DependencyProperty.Register("FrameworkVersionName", typeof(string), typeof(FrameworkWarningView), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FrameworkVersionNumberProperty =
            DependencyProperty.Register("FrameworkVersionNumber", typeof(string), typeof (FrameworkWarningView),
                                        new PropertyMetadata(string.Empty));

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FrameworkWarningView class.
        /// </summary>
        public FrameworkWarningView()
        {
            InitializeComponent();
            // Only the designer gets these placeholders, and FrameworkVersionNumber stays empty
            // even there; at run time the properties keep their defaults unless something sets
            // them.
            if (UIHelper.IsInDesignMode)
            {
                OptimizeName = "Quest SQL Optimize for XXX";
                FrameworkVersionName = "X.X spX";
            }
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

        /// <summary>
        /// Launch the hyperlink
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is attached to anything
            // other than a Hyperlink.
            var oHyperlink = (System.Windows.Documents.Hyperlink) sender;
            var oAddress = oHyperlink.NavigateUri.ToString();
            try
            {
                // A ProcessStartInfo that holds only the URI lets the shell pick the program that
                // opens it, such as the default browser.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(oAddress));
            }
            catch (Exception)
            {
                // skip - not worth bothering about
            }
            // Marking the event handled stops further routing of RequestNavigate once the process
            // has been started or its failure ignored.
            e.Handled = true;
        }
    }
}
