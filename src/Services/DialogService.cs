/*
 * Shows a view model's view as a modal dialog owned by the window that holds another view. Both
 * public overloads check their arguments for null and pass views on to the private overload. The
 * private overload requires the dialog view to be a Window, sets its Owner from FindOwnerWindow
 * and returns the result of Window.ShowDialog. A view that is not a FrameworkElement, or that sits
 * in no window, throws instead of opening an unowned dialog.
 */
using System;
using System.ComponentModel.Composition;
using System.Waf.Applications;
using System.Windows;

using Quest.Tuning.Common.Applications.Interfaces;

namespace Quest.Tuning.Common.Presentation.Services
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IDialogService))]
    internal class DialogService : IDialogService
    {
        public bool? ShowDialog(ViewModel aOwnerViewModel, ViewModel aViewModel)
        {
            if (aOwnerViewModel == null)
            {
                throw new ArgumentNullException();
            }
            if (aViewModel == null)
            {
                throw new ArgumentNullException();
            }

            // If the owner view model's View is not an IView, the cast yields null and the next
            // overload throws ArgumentNullException.
            return this.ShowDialog(aOwnerViewModel.View as IView, aViewModel);
        }

        public bool? ShowDialog(IView aOwnerView, ViewModel aViewModel)
        {
            if (aOwnerView == null)
            {
                throw new ArgumentNullException();
            }
            if (aViewModel == null)
            {
                throw new ArgumentNullException();
            }

            // A dialog view model whose View is not an IView passes null here, which the private
            // overload rejects with InvalidCastException.
            return this.ShowDialog(aOwnerView, aViewModel.View as IView);
        }

        private bool? ShowDialog(IView aOwnerView, IView aDialogView)
        {
            if (!(aDialogView is Window))
            {
                throw new InvalidCastException("The aDialogView must be a System.Windows.Window type.");
            }

            Window vDialogWindow = (Window)aDialogView;
            vDialogWindow.Owner = FindOwnerWindow(aOwnerView);

            return vDialogWindow.ShowDialog();
        }

        private Window FindOwnerWindow(object aView)
        {
            FrameworkElement vView = aView as FrameworkElement;
            if (vView == null)
            {
                throw new ArgumentException("Viewmodel is not referenced by any registered View.");
            }

            Window vOwner = GetOwner(vView);
            if (vOwner == null)
            {
                throw new InvalidOperationException("View is not contained within a Window.");
            }
            return vOwner;
        }

        private Window GetOwner(FrameworkElement view)
        {
            // A view that is itself a Window becomes the owner directly; otherwise
            // Window.GetWindow returns the containing window, or null if there is none.
            return view as Window ?? Window.GetWindow(view);
        }
    }
}
