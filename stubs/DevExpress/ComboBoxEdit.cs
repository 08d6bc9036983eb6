// Stand-in for DevExpress WPF (DevExpress.Xpf.Editors): a plain combo box with a hint text and a
// list of buttons.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
        private readonly Collection<ButtonInfo> FButtons = new Collection<ButtonInfo>();

        public string NullText { get; set; }

        public Collection<ButtonInfo> Buttons
        {
            get { return FButtons; }
        }
    }

    public class ButtonInfo
    {
        public object Content { get; set; }
    }
}
