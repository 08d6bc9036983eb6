/*
 * Saves, loads and deletes the layouts of DevExpress dock managers and data controls as XML files
 * in the application's layout directory. Every overload maps a layout name to a file path through
 * GetLayoutFileFullName. Loading tries the saved file first. If that file is missing or fails to
 * restore, it falls back to a default layout stored as a string in a ResourceManager. Each generic
 * overload takes the layout name from a property expression via CommonUtils.GetPropertyName and
 * passes it to its string overload. Failures are logged and reported as false, but an empty name
 * throws ArgumentNullException.
 */
using System;
using System.Resources;
using System.IO;
using System.Text;
using Quest.Tuning.Common.Business;
using Quest.Tuning.Common.Foundation.Utils;
using System.Linq.Expressions;
using Quest.Tuning.Common.Business.DebugLog;
using System.Xml.XPath;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;

namespace Quest.Tuning.Common.Presentation
{
    public static class LayoutHelper
    {
        private static string GetLayoutFileFullName(string aLayoutName)
        {
            // For example, "Main" becomes "Main.xml" in the layout directory, while "Main.cfg"
            // keeps its extension.
            string aLayoutFileFullName = Path.Combine(TBaseCommon.GetLayoutDirectory(), aLayoutName);
            if (String.IsNullOrWhiteSpace(Path.GetExtension(aLayoutName)))
            {
                aLayoutFileFullName = Path.ChangeExtension(aLayoutFileFullName, "xml");
            }

            return aLayoutFileFullName;
        }

        public static bool DeleteLayout<TProperty>(Expression<Func<TProperty>> aLayoutName)
        {
            return DeleteLayout(CommonUtils.GetPropertyName(aLayoutName));
        }

        public static bool DeleteLayout(string aLayoutName)
        {
            bool result = false;
            string aLayoutFileFullName = GetLayoutFileFullName(aLayoutName);
            // A layout that has no file counts as deleted, so the method returns true when there
            // is nothing to remove.
            if (File.Exists(aLayoutFileFullName))
            {
                try
                {
                    File.Delete(aLayoutFileFullName);
                    result = true;
                }
                catch (Exception e)
                {
                    TBaseLogMessage.SendError(LogCategory.Email, e.ToString());
                    return false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        private static bool LoadLayoutFromResource(ResourceManager aResourceManager, object aObject, string aLayoutName)
        {
            if (String.IsNullOrWhiteSpace(aLayoutName))
            {
                throw new ArgumentNullException("Layout name cannot be empty.");
            }

            try
            {
                TBaseLogMessage.SendLog(LogCategory.Email, "Loading default layout " + aLayoutName);
                object aLayoutResource = aResourceManager.GetObject(aLayoutName);
                // A null resource or one whose string form is empty is treated as missing and
                // returns false.
                if (aLayoutResource != null && aLayoutResource.ToString() != String.Empty)
                {
                    // The resource text is encoded to UTF-8 bytes because RestoreLayoutFromStream
                    // reads a stream rather than a string.
                    using (MemoryStream aStream = new MemoryStream(Encoding.UTF8.GetBytes(aLayoutResource.ToString())))
                    {
                        aStream.Seek(0, SeekOrigin.Begin);
                        // Only DataControlBase and DockLayoutManager are handled. For any other
                        // object the error is logged, nothing is restored, and the method still
                        // returns true.
                        if (aObject is DataControlBase)
                        {
                            (aObject as DataControlBase).RestoreLayoutFromStream(aStream);
                        }
                        else if (aObject is DockLayoutManager)
                        {
                            (aObject as DockLayoutManager).RestoreLayoutFromStream(aStream);
                        }
                        else
                        {
                            TBaseLogMessage.SendError(LogCategory.Email, "LoadLayoutFromResource didnot has handle function for control " + aObject);
                        }
                    }

                    return true;
                }
                else
                {
                    TBaseLogMessage.SendError(LogCategory.Email, "Fail to load layout file '" + aLayoutName + "' from resource file.");
                    return false;
                }
            }
            catch (Exception e)
            {
                TBaseLogMessage.SendException(LogCategory.Email, e);
                return false;
            }
        }

        public static Boolean SaveLayout<TProperty>(this DockLayoutManager aDockLayoutManager, Expression<Func<TProperty>> aLayoutName)
        {
            return SaveLayout(aDockLayoutManager, CommonUtils.GetPropertyName(aLayoutName));
        }

        public static bool SaveLayout(this DockLayoutManager aDockLayoutManager, string aLayoutName)
        {
            bool result = false;
            if (String.IsNullOrWhiteSpace(aLayoutName))
            {
                throw new ArgumentNullException("Layout name cannot be empty.");
            }

            string aLayoutFileFullName = GetLayoutFileFullName(aLayoutName);
            try
            {
                // Any existing file at this path is written over. An exception, for example from a
                // missing directory, is logged and gives false.
                aDockLayoutManager.SaveLayoutToXml(aLayoutFileFullName);
                result = true;
            }
            catch (Exception e)
            {
                TBaseLogMessage.SendException(LogCategory.Email, e);
            }
            return result;
        }

        public static Boolean LoadLayout<TProperty>(this DockLayoutManager aDockLayoutManager, ResourceManager aResourceManager, Expression<Func<TProperty>> aLayoutName)
        {
            return LoadLayout(aDockLayoutManager, aResourceManager, CommonUtils.GetPropertyName(aLayoutName));
        }

        public static bool LoadLayout(this DockLayoutManager aDockLayoutManager, ResourceManager aResourceManager, string aLayoutName)
        {
            bool result = false;
            if (String.IsNullOrWhiteSpace(aLayoutName))
            {
                throw new ArgumentNullException("Layout name cannot be empty.");
            }

            string aLayoutFileFullName = GetLayoutFileFullName(aLayoutName);
            // The saved user layout comes first; the resource default is used only when the file
            // is absent.
            if (File.Exists(aLayoutFileFullName))
            {
                try
                {
                    aDockLayoutManager.RestoreLayoutFromXml(aLayoutFileFullName);
                    result = true;
                }
                catch (Exception e)
                {
                    TBaseLogMessage.SendException(LogCategory.Email, e);
                    // A corrupt or unreadable saved file does not stop loading: after logging, the
                    // resource default is restored instead.
                    result = LoadLayoutFromResource(aResourceManager, aDockLayoutManager, aLayoutName);
                }
            }
            else
            {
                result = LoadLayoutFromResource(aResourceManager, aDockLayoutManager, aLayoutName);
            }
            return result;
        }

        public static Boolean SaveLayout<TProperty>(this DataControlBase aDataControlBase, Expression<Func<TProperty>> aLayoutName)
        {
            return SaveLayout(aDataControlBase, CommonUtils.GetPropertyName(aLayoutName));
        }

        public static bool SaveLayout(this DataControlBase aDataControlBase, string aLayoutName)
        {
            bool result = false;
            if (String.IsNullOrWhiteSpace(aLayoutName))
            {
                throw new ArgumentNullException("Layout name cannot be empty.");
            }

            string aLayoutFileFullName = GetLayoutFileFullName(aLayoutName);
            try
            {
                aDataControlBase.SaveLayoutToXml(aLayoutFileFullName);
                result = true;
            }
            catch (Exception e)
            {
                TBaseLogMessage.SendException(LogCategory.Email, e);
            }
            return result;
        }

        public static Boolean LoadLayout<TProperty>(this DataControlBase aDataControlBase, ResourceManager aResourceManager, Expression<Func<TProperty>> aLayoutName)
        {
            return LoadLayout(aDataControlBase, aResourceManager, CommonUtils.GetPropertyName(aLayoutName));
        }

        public static bool LoadLayout(this DataControlBase aDataControlBase, ResourceManager aResourceManager, string aLayoutName)
        {
            bool result = false;
            if (String.IsNullOrWhiteSpace(aLayoutName))
            {
                throw new ArgumentNullException("Layout name cannot be empty.");
            }

            string aLayoutFileFullName = GetLayoutFileFullName(aLayoutName);
            // Follows the same order as the dock-manager overload: the saved file first, then the
            // resource default on absence or failure.
            if (File.Exists(aLayoutFileFullName))
            {
                try
                {
                    aDataControlBase.RestoreLayoutFromXml(aLayoutFileFullName);
                    result = true;
                }
                catch (Exception e)
                {
                    TBaseLogMessage.SendException(LogCategory.Email, e);
                    result = LoadLayoutFromResource(aResourceManager, aDataControlBase, aLayoutName);
                }
            }
            else
            {
                result = LoadLayoutFromResource(aResourceManager, aDataControlBase, aLayoutName);
            }
            return result;
        }
    }
}
