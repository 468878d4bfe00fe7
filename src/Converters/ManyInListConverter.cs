using System.Globalization;
using System.Linq;

namespace IxdaLix.Converters
{
    public class ManyInListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Count() may walk the whole sequence; value-type lists never match and give false.
            return value is IEnumerable<object> items && items.Count() > 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)Convert(value, targetType, parameter, culture);
        }
    }
}
