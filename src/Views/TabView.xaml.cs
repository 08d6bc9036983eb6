/*
 * Code-behind for a tab view whose search box has a drop-down menu for choosing a search engine,
 * plus a help button that opens its own menu. Outside a designer, the constructor hooks routed
 * Click handlers on the search box and its menu. It also binds SearchEngineStr one way to the
 * DataContext's SearchEngine property. Picking a menu item turns its header into an engine name,
 * stores it in SearchEngineStr, and updates the box's placeholder text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using System.ComponentModel.Composition;
using Quest.Tuning.Common.Applications.Tab;
using DevExpress.Xpf.Core;
using Quest.Tuning.Common.Business;

namespace Quest.Tuning.Common.Presentation.Views
{
    /// <summary>
    /// Interaction logic for TabView.
    /// </summary>
    [Export(typeof(ITabView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TabView : ITabView
    {
        /// <summary>
        /// These must match the menu headers exactly, because OnSearchMenuClick switches on the
        /// Header text, and the header also forms the placeholder, for example "Search Google".
        /// </summary>
        public const String C_Google = "Google";
        public const String C_KnowledgeXpert = "Knowledge Xpert";
        public const String C_ToadWorld = "Toad World";
        public const String C_SQLOptimizer = "SQL Optimizer Community";
        public const String C_Help = "Help";
        /// <summary>
        /// This is compared with a clicked button's Content to pick out the drop-down button from
        /// the other buttons inside cmbSearch.
        /// </summary>
        const String C_SearchDown = "SearchDown";
        const String C_SearchNow = "SearchNow";
        const String C_Search = "Search ";

        #region properties

        /// <summary>
        /// The value holds a SearchEngine member name. The OneWayToSource binding copies each
        /// change into the DataContext, and values are not read back from it.
        /// </summary>
        public String SearchEngineStr
        {
            get { return (String)GetValue(SearchEngineStrProperty); }
            set { SetValue(SearchEngineStrProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SearchEngineStr.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchEngineStrProperty =
            DependencyProperty.Register("SearchEngineStr", typeof(String), typeof(TabView), new PropertyMetadata("ToadWorld"));

        #endregion
        #region constructors

        public TabView()
        {
            InitializeComponent();
            // In a designer, no handlers are attached, the binding is not set, and cmbSearch keeps
            // its ContextMenu.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Clearing this means cmbSearch has no right-click menu, so ctmSearch opens only
                // through OnSearchButtonClick.
                cmbSearch.ContextMenu = null;
                // A routed-event handler catches clicks from buttons nested inside cmbSearch, and
                // e.OriginalSource tells which button it was.
                cmbSearch.AddHandler(Button.ClickEvent, new RoutedEventHandler(OnSearchButtonClick));
                ctmSearch.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnSearchMenuClick));                
                this.SetBinding(SearchEngineStrProperty, new Binding("SearchEngine") { Mode = BindingMode.OneWayToSource });
            }
        }

        #endregion
        #region

        private void OnSearchMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem lMenuItem = e.OriginalSource as MenuItem;
            
            if ((lMenuItem != null) && (lMenuItem.Header != null))
            {
                String lSearchEngineStr = String.Empty;
                // A header that matches no case leaves the string empty, so nothing changes.
                // Clicking "Toad World", for example, sets SearchEngineStr to
                // SearchEngine.ToadWorld's name and the placeholder to "Search Toad World".
                switch (lMenuItem.Header.ToString())
                {
                    case C_Google:
                        lSearchEngineStr = SearchEngine.Google.ToString();
                        break;                    
                    case C_ToadWorld:
                        lSearchEngineStr = SearchEngine.ToadWorld.ToString();
                        break;
                    case C_SQLOptimizer:
                        lSearchEngineStr = SearchEngine.SQLOptimizer.ToString();
                        break;
                    case C_Help:
                        lSearchEngineStr = SearchEngine.Help.ToString();
                        break;
                }
                // Choosing the engine that is already selected is ignored, so the source property
                // is not pushed again.
                if ((lSearchEngineStr != String.Empty) && (lSearchEngineStr != SearchEngineStr))
                {
                    SearchEngineStr = lSearchEngineStr;
                    cmbSearch.NullText = C_Search + lMenuItem.Header.ToString();
                }
            } 
        }

        private void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            Button lButton = e.OriginalSource as Button;
            if ((lButton != null) && (lButton.Content != null) && (lButton.Content.ToString() == C_SearchDown))
            {
                // The menu is anchored to borSearch rather than to the button that was clicked.
                ctmSearch.PlacementTarget = borSearch;
                ctmSearch.IsOpen = true; 
            }
        }
        #endregion

        /// <summary>
        /// The help menu is opened in code on a left click, and marking the event Handled stops
        /// Click from routing further up.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            ctmHelp.PlacementTarget = btnHelp;
            ctmHelp.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Clearing this means btnHelp opens no menu on right-click, so ctmHelp appears only
        /// through btnHelp_Click.
        /// </summary>
        private void btnHelp_Initialized(object sender, EventArgs e)
        {
            btnHelp.ContextMenu = null;
        }
    }
}
