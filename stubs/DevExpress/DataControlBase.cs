// Stand-in for DevExpress WPF (DevExpress.Xpf.Grid): a grid whose layout is a plain XML document.
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Grid
{
    public class DataControlBase : LayoutDocument
    {
        public DataControlBase()
            : base("GridLayout")
        {
        }
    }
}
