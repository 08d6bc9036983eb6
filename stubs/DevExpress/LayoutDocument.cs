// Stand-in for DevExpress WPF: the layout serialisation that the grid and the dock manager share,
// a layout as a plain XML document. It derives from nothing that needs a WPF runtime.
using System.IO;
using System.Xml.Linq;

namespace DevExpress.Xpf.Core
{
    public abstract class LayoutDocument
    {
        protected LayoutDocument(string aRootName)
        {
            Layout = new XElement(aRootName);
        }

        public XElement Layout { get; set; }

        public void SaveLayoutToXml(string aPath)
        {
            Layout.Save(aPath);
        }

        /// <summary>
        /// Text that is not XML throws.
        /// </summary>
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
