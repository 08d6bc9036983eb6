// Stand-in for Actipro Navigation (ActiproSoftware.Windows.Controls.Navigation): a plain breadcrumb.
// A new SelectedItem is turned into its trail through OnConvertItem, the trail becomes the chain
// of containers under RootContainer, then the selection hooks run.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Navigation
{
    public enum BreadcrumbConvertItemTargetType
    {
        Trail
    }

    public class BreadcrumbConvertItemEventArgs : RoutedEventArgs
    {
        public BreadcrumbConvertItemEventArgs(BreadcrumbConvertItemTargetType aTargetType, object aItem)
        {
            TargetType = aTargetType;
            Item = aItem;
        }

        public BreadcrumbConvertItemTargetType TargetType { get; private set; }

        public object Item { get; private set; }

        public IList Trail { get; set; }
    }

    public class BreadcrumbItem
    {
        public object Header { get; set; }

        public BreadcrumbItem ExpandedContainer { get; set; }
    }

    public class Breadcrumb : Control
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(Breadcrumb), new PropertyMetadata(null, OnSelectedItemPropertyChanged));

        private BreadcrumbItem FSelectedContainer;

        public object RootItem { get; set; }

        public int MaxTailItemCount { get; set; }

        public BreadcrumbItem RootContainer { get; private set; }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        protected virtual void OnConvertItem(BreadcrumbConvertItemEventArgs e)
        {
        }

        protected virtual void OnSelectedContainerChanged(BreadcrumbItem oldValue, BreadcrumbItem newValue)
        {
        }

        protected virtual void OnSelectedItemChanged(object oldValue, object newValue)
        {
        }

        private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Breadcrumb)d).BuildTrail(e.OldValue, e.NewValue);
        }

        private void BuildTrail(object aOldItem, object aNewItem)
        {
            BreadcrumbConvertItemEventArgs args = new BreadcrumbConvertItemEventArgs(BreadcrumbConvertItemTargetType.Trail, aNewItem);
            OnConvertItem(args);
            // Without a conversion the trail is the item alone.
            IList trail = args.Trail ?? new object[] { aNewItem };

            BreadcrumbItem oldContainer = FSelectedContainer;
            RootContainer = null;
            FSelectedContainer = null;
            foreach (object item in trail)
            {
                BreadcrumbItem container = new BreadcrumbItem { Header = item };
                if (FSelectedContainer == null)
                {
                    RootContainer = container;
                }
                else
                {
                    FSelectedContainer.ExpandedContainer = container;
                }
                FSelectedContainer = container;
            }

            OnSelectedContainerChanged(oldContainer, FSelectedContainer);
            OnSelectedItemChanged(aOldItem, aNewItem);
        }
    }
}
