// Stand-in for the WPF Application Framework (System.Waf.Applications): a view model that holds
// its view.
namespace System.Waf.Applications
{
    public interface IView
    {
    }

    public abstract class ViewModel
    {
        protected ViewModel(IView aView)
        {
            View = aView;
        }

        public object View { get; private set; }
    }
}
