using System;
using System.IO;

namespace Quest.Tuning.Common.Business
{
    public class TBaseCommon
    {
        /// <summary>
        /// The product modules a layout can belong to.
        /// </summary>
        public enum ProductModule
        {
        }

        /// <summary>
        /// The current user's folder for layout files; it is created when missing.
        /// </summary>
        public static string GetLayoutDirectory()
        {
            string layoutDirectory = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quest.Tuning", "Layout");
            Directory.CreateDirectory(layoutDirectory);
            return layoutDirectory;
        }
    }
}
