/*
 * Keeps the layouts that register through RegistLayout in one process-wide instance, built by the
 * static initializer behind a private constructor.
 */
using System.Collections.Generic;

namespace Quest.Tuning.Common.Business.Layout
{
    /// <summary>
    /// Keeps every layout that registers itself.
    /// </summary>
    public class LayoutService
    {
        private static readonly LayoutService FInstance = new LayoutService();

        private readonly List<ILayout> FLayouts = new List<ILayout>();

        private LayoutService()
        {
        }

        public static LayoutService Instance
        {
            get { return FInstance; }
        }

        public void RegistLayout(ILayout aLayout)
        {
            // Contains uses Equals, so registering the same layout again keeps one entry.
            if (!FLayouts.Contains(aLayout))
            {
                FLayouts.Add(aLayout);
            }
        }
    }
}
