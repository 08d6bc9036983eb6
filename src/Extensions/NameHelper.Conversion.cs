using System;
using System.Text;
using System.Windows;

namespace Quest.Tuning.Common.Presentation.Extensions
{
    public partial class NameHelper
    {
        /// <summary>
        /// Sets the text as the element's Name: letters, digits and underscores stay, any other
        /// character becomes an underscore, and a name that does not start with a letter or an
        /// underscore gets one in front. Null or empty text clears the name.
        /// </summary>
        private static void OnNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string text = e.NewValue as string;
            StringBuilder name = new StringBuilder();
            if (!String.IsNullOrEmpty(text))
            {
                foreach (char c in text)
                {
                    name.Append(Char.IsLetterOrDigit(c) ? c : '_');
                }
                if (!Char.IsLetter(name[0]) && name[0] != '_')
                {
                    name.Insert(0, '_');
                }
            }

            if (d is FrameworkElement)
            {
                ((FrameworkElement)d).Name = name.ToString();
            }
            else if (d is FrameworkContentElement)
            {
                ((FrameworkContentElement)d).Name = name.ToString();
            }
        }
    }
}
