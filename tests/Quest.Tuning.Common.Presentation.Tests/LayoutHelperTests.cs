/*
 * Exercises the LayoutHelper save, load and delete calls on DataControlBase and DockLayoutManager
 * against XML files named after the layout in the TBaseCommon layout directory. Loading reads the
 * file first. When the file cannot be parsed it falls back to the default layout fetched by name
 * from a ResourceManager, and with neither it returns false. DefaultLayouts records every name
 * requested, so tests can tell a load from the file apart from a fallback. Each test uses its own
 * layout name, and Dispose removes the files a test may have left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Xml.Linq;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Quest.Tuning.Common.Business;
using Xunit;

namespace Quest.Tuning.Common.Presentation.Tests
{
    public class LayoutHelperTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in N format, 32 hex digits without dashes, keeps each test's file apart
        /// from other tests and from real layouts.
        /// </summary>
        private readonly string FLayoutName = "LayoutHelperTests_" + Guid.NewGuid().ToString("N");
        private readonly DefaultLayouts FDefaults = new DefaultLayouts();

        private string LayoutFile
        {
            get { return Path.Combine(TBaseCommon.GetLayoutDirectory(), FLayoutName + ".xml"); }
        }

        /// <summary>
        /// Used only by the expression overloads, whose file name is taken from this property's
        /// name, giving LayoutHelperTestsExpressionLayout.xml.
        /// </summary>
        public string LayoutHelperTestsExpressionLayout { get; set; }

        public void Dispose()
        {
            // File.Delete does nothing when the file is absent, so tests that never wrote a file
            // still dispose without error.
            File.Delete(LayoutFile);
            File.Delete(Path.Combine(TBaseCommon.GetLayoutDirectory(), "LayoutHelperTestsExpressionLayout.xml"));
        }

        [Fact]
        public void SavedGridLayoutLoadsBackFromItsFile()
        {
            var grid = new DataControlBase { Layout = XElement.Parse("<GridLayout><Column Name=\"Cost\" Width=\"80\" /></GridLayout>") };
            Assert.True(grid.SaveLayout(FLayoutName));

            var loaded = new DataControlBase();
            Assert.True(loaded.LoadLayout(FDefaults, FLayoutName));

            Assert.True(XNode.DeepEquals(grid.Layout, loaded.Layout));
            // No request to the defaults shows that the layout came from the file.
            Assert.Empty(FDefaults.Requested);
        }

        [Fact]
        public void UnreadableFileFallsBackToTheDefaultLayout()
        {
            FDefaults.Layouts[FLayoutName] = "<Layout><Panel Name=\"Plan\" /></Layout>";
            // Text that is not XML makes the file unreadable, which forces both controls onto the
            // registered default.
            File.WriteAllText(LayoutFile, "not a layout");

            var grid = new DataControlBase();
            var dock = new DockLayoutManager();
            Assert.True(grid.LoadLayout(FDefaults, FLayoutName));
            Assert.True(dock.LoadLayout(FDefaults, FLayoutName));

            Assert.Equal("Plan", (string)grid.Layout.Element("Panel").Attribute("Name"));
            Assert.Equal("Plan", (string)dock.Layout.Element("Panel").Attribute("Name"));
        }

        [Fact]
        public void NoFileAndNoDefaultLoadsNothing()
        {
            var dock = new DockLayoutManager();

            Assert.False(dock.LoadLayout(FDefaults, FLayoutName));
            Assert.Equal(new[] { FLayoutName }, FDefaults.Requested);
        }

        [Fact]
        public void DeleteLayoutRemovesTheFileAndAcceptsNone()
        {
            Assert.True(new DockLayoutManager().SaveLayout(FLayoutName));
            Assert.True(File.Exists(LayoutFile));

            Assert.True(LayoutHelper.DeleteLayout(FLayoutName));
            Assert.False(File.Exists(LayoutFile));
            // Deleting a layout that has no file still reports success.
            Assert.True(LayoutHelper.DeleteLayout(FLayoutName));
        }

        [Fact]
        public void ExpressionOverloadsNameTheFileAfterTheProperty()
        {
            Assert.True(new DataControlBase().SaveLayout(() => LayoutHelperTestsExpressionLayout));

            Assert.True(File.Exists(Path.Combine(TBaseCommon.GetLayoutDirectory(), "LayoutHelperTestsExpressionLayout.xml")));
            Assert.True(new DataControlBase().LoadLayout(FDefaults, () => LayoutHelperTestsExpressionLayout));
            Assert.Empty(FDefaults.Requested);
        }

        [Fact]
        public void BlankLayoutNameIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => new DataControlBase().SaveLayout(" "));
            Assert.Throws<ArgumentNullException>(() => new DockLayoutManager().LoadLayout(FDefaults, ""));
        }

        #region Helpers

        /// <summary>
        /// The default layouts a program keeps in its resources.
        /// </summary>
        private class DefaultLayouts : ResourceManager
        {
            public readonly Dictionary<string, string> Layouts = new Dictionary<string, string>();
            public readonly List<string> Requested = new List<string>();

            public override object GetObject(string aName)
            {
                // Every name is recorded before the lookup, so a miss is counted too; unknown
                // names return null.
                Requested.Add(aName);
                string layout;
                return Layouts.TryGetValue(aName, out layout) ? layout : null;
            }
        }

        #endregion
    }
}
