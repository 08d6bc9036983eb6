using System.Windows.Controls;

namespace Quest.Tuning.Common.Presentation.FrameworkControls
{
    /// <summary>
    /// The parameter of ScollViewerSizeConverter: the ScrollViewer it serves, the size it measures
    /// and the offset subtracted from that size.
    /// </summary>
    public class SizeConverterHelper
    {
        public ScrollViewer ScrollViewer { get; set; }

        public SizeType SizeType { get; set; }

        public double Offset { get; set; }

        public double GetOffsetSize()
        {
            return Offset;
        }

        /// <summary>
        /// Whatever the converted size, keeps the ScrollViewer scrolled to its end: the right end
        /// for Width, the bottom for Height.
        /// </summary>
        public void AutoScroll(double aSize)
        {
            if (ScrollViewer == null)
            {
                return;
            }
            if (SizeType == SizeType.Width)
            {
                ScrollViewer.ScrollToRightEnd();
            }
            else
            {
                ScrollViewer.ScrollToBottom();
            }
        }
    }
}
