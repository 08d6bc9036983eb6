// Stand-in for DevExpress WPF (DevExpress.Xpf.Grid): a grid's layout as a plain XML document.
// It derives from nothing that needs a WPF runtime.
using System.IO;
using System.Xml.Linq;

namespace DevExpress.Xpf.Grid
{
    public class DataControlBase
    {
        public XElement Layout { get; set; } = new XElement("GridLayout");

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
