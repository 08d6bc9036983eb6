// Stand-in for DevExpress WPF (DevExpress.Xpf.Core): a plain tab control.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class DXTabControl : TabControl
    {
    }
}
