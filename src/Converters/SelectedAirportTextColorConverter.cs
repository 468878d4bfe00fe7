using IxdaLix.Constants;
using IxdaLix.Resources.Strings;
using System.Globalization;

namespace IxdaLix.Converters
{
    /// <summary>
    /// Colour for the chosen airport's name: grey while no airport is chosen (empty, or one of the
    /// "select airport" prompts), black once a name is shown.
    /// </summary>
    public class SelectedAirportTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            bool isPrompt = string.IsNullOrWhiteSpace(name)
                || name == Prompt(() => Strings.SearchPage_SelectAirport)
                || name == Prompt(() => Strings.OnAirportPage_SelectAirport)
                || name == Prompt(() => Strings.AirportsPage_SelectAirport);

            return isPrompt ? AlrevelColors.alrevel_mellomGra : AlrevelColors.alrevel_black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        static string Prompt(Func<string> text)
        {
            try
            {
                return text();
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
