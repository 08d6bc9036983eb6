using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

namespace Quest.Tuning.Common.Presentation.FrameworkControls
{
    /// <summary>
    /// Exposes a dependancy property for binding a string property type to a property of the derived RichTextEditor class
    /// </summary>
    public class WpfRichTextEditorView : RichTextBox
    {
        /// <summary>
        /// dependancy property for exposing the Rtf to the derivative class
        /// </summary>
        public static readonly DependencyProperty RtFTextProperty;

        /// <summary>
        /// Class CTOR for registering the RtF test DependancyProperty
        /// </summary>
        static WpfRichTextEditorView()
        {
            // The callback runs only when the value actually changes, so assigning the same string
            // again does not reload the document. Edits typed into the box are never copied back
            // to RtFText.
            RtFTextProperty = DependencyProperty.Register("RtFText", typeof(string), typeof(WpfRichTextEditorView),
                                                            
                                                            new PropertyMetadata(OnRtfTextChanged));
        }

        /// <summary>
        /// the Rtf text surface made available at the derived class level
        /// by wrapping the dependacy property
        /// </summary>
        public string RtFText
        {
            get { return (string) GetValue(RtFTextProperty); }
            set { SetValue(RtFTextProperty, value); }
        }

        /// <summary>
        /// Delegate for handling dependancy property chage events
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnRtfTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oWpfRichTextEditorView = d as WpfRichTextEditorView;
            if (oWpfRichTextEditorView == null)
            {
                return;
            }

            // create a textrange and wire it to the richtexteditors document.
            var oRichTextEditorTextRange = new TextRange(
               oWpfRichTextEditorView.Document.ContentStart,
               oWpfRichTextEditorView.Document.ContentEnd);

            // The range spans the whole document, so loading replaces all existing content; a null
            // or empty string clears it instead.
            if (!string.IsNullOrEmpty(oWpfRichTextEditorView.RtFText))
            {
                // write the string coming in as a memory stream into the text range
                var oStream = new MemoryStream(Encoding.Default.GetBytes(oWpfRichTextEditorView.RtFText));
                // Bytes come from the system ANSI code page, and Load throws if the text is not
                // valid RTF.
                oRichTextEditorTextRange.Load(oStream, DataFormats.Rtf);
                oStream.Close();
            }
            else
            {
                oRichTextEditorTextRange.Text = string.Empty;
            }
        }
    }
}
