using System.Globalization;
using System.Linq;

namespace IxdaLix.Converters
{
    public class AnyInListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only matches sequences of reference types; a List<int> is not an
            // IEnumerable<object>, so it gives false.
            return value is IEnumerable<object> items && items.Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)Convert(value, targetType, parameter, culture);
        }
    }
}
