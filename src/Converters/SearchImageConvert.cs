/*
 * Picks an icon for a search engine value in WPF bindings, using the shared image resource
 * dictionary. The constructor loads that dictionary once for each converter instance. Convert
 * parses the value's string form as a SearchEngine member and looks up one image key per
 * recognized engine.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Quest.Tuning.Common.Business;

namespace Quest.Tuning.Common.Presentation.Converters
{
    class SearchImageConvert : IValueConverter
    {
        ResourceDictionary commonImages;
        public SearchImageConvert()
        {
            commonImages = new ResourceDictionary();
            commonImages.Source = new Uri("pack://application:,,,/Quest.Tuning.Common.Presentation;component/Resources/ImageResources.xaml", UriKind.RelativeOrAbsolute);
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = null;
            SearchEngine engine;
            // A null value, or text that does not parse as a SearchEngine, leaves the result null.
            // TryParse also accepts numeric strings, so "7" parses even when no member has that
            // value.
            if (value != null && Enum.TryParse(value.ToString(), out engine))
            {
                switch (engine)
                {
                    case SearchEngine.GoogleSearch:
                        result = commonImages["qso_GoogleSearch"];
                        break;
                    case SearchEngine.ToadWorld:
                        result = commonImages["ToadWorld16"];
                        break;
                    case SearchEngine.CommunityWikis:
                        result = commonImages["qso_web_Community16"];
                        break;
                    case SearchEngine.OrcleBook:
                        result = commonImages["qso_HTMLHelp"];
                        break;
                    // Any other engine, including such undefined numeric values, gives null, so
                    // the binding shows no image.
                    default:
                        break;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { return value; }
    }
}
