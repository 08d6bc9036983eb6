/*
 * Static WPF checks: whether code runs inside a designer, and whether a data context is a
 * framework placeholder rather than real data.
 */
using System.Windows;
using System.ComponentModel;

namespace Quest.Tuning.Common.Presentation
{
    public static class UIHelper
    {
        /// <summary>
        /// This is evaluated once, at type initialization, against a fresh DependencyObject, and
        /// each later read returns that cached value.
        /// </summary>
        private static readonly bool FIsInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());
        public static bool IsInDesignMode
        {
            get { return FIsInDesignMode; }
        }

        /// <summary>
        /// Null never counts. A match comes from either the full type name or the ToString text, so
        /// any object whose ToString gives that text also matches.
        /// </summary>
        public static bool IsSentinelObject(object aDataContext)
        {
            // Namespace: MS.Internal
            // Class:     NamedObject (hidden/internal)
            // http://referencesource.microsoft.com/#PresentationFramework/src/Framework/MS/Internal/NamedObject.cs,8570fee1d3ef9c60,references
            // Namespace: MS.Internal
            // Class:     Sentinel (hidden/internal)
            // http://referencesource.microsoft.com/#WindowsBase/Base/MS/Internal/Sentinel.cs,daf1ede591d40cd3,references
            
            return (aDataContext != null) && ((aDataContext.GetType().FullName == "MS.Internal.NamedObject") || (aDataContext.ToString() == "{DisconnectedObject}"));
        }
    }
}
