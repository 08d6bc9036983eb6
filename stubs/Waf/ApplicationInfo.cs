// Stand-in for the WPF Application Framework (System.Waf.Applications): facts about the running
// program.
using System.Reflection;

namespace System.Waf.Applications
{
    public static class ApplicationInfo
    {
        /// <summary>
        /// The product name of the entry assembly, or empty text when it has none.
        /// </summary>
        public static string ProductName
        {
            get
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                AssemblyProductAttribute product = entryAssembly == null ? null
                    : entryAssembly.GetCustomAttribute<AssemblyProductAttribute>();
                return product == null ? string.Empty : product.Product;
            }
        }
    }
}
