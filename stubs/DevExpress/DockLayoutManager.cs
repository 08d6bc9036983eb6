// Stand-in for DevExpress WPF (DevExpress.Xpf.Docking): a dock manager whose layout is a plain XML
// document.
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : LayoutDocument
    {
        public DockLayoutManager()
            : base("DockLayout")
        {
        }
    }
}
