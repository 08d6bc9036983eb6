// Stand-in for DevExpress WPF (DevExpress.Xpf.Grid): a grid column, an element that carries a name.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class GridColumn : FrameworkContentElement
    {
    }
}
