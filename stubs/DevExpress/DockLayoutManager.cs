// Stand-in for DevExpress WPF (DevExpress.Xpf.Docking): a dock manager's layout as a plain XML
// document. It derives from nothing that needs a WPF runtime.
using System.IO;
using System.Xml.Linq;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager
    {
        public XElement Layout { get; set; } = new XElement("DockLayout");

        public void SaveLayoutToXml(string aPath)
        {
            Layout.Save(aPath);
        }

        public void RestoreLayoutFromXml(string aPath)
        {
            Layout = XElement.Load(aPath);
        }

        public void RestoreLayoutFromStream(Stream aStream)
        {
            Layout = XElement.Load(aStream);
        }
    }
}
