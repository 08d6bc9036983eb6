namespace Quest.Tuning.Common.Presentation.FrameworkControls
{
    #region using...

    using System;
    using System.Windows;

    #endregion

    /// <summary>
    /// Routed event arguments carrying an exception raised by a gif image.
    /// </summary>
    public class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Holds the exception reported by the image. The constructor leaves it null.
        /// </summary>
        public Exception ErrorException;

        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }
    }
}
