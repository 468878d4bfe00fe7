using System.Collections;
using System.Globalization;

namespace IxdaLix.Converters
{
    /// <summary>
    /// True when there is something to show: a non-null value, a string that is not empty, a
    /// collection with items. The opposite of IsNullConverter, which it matches on strings
    /// (white space counts as text).
    /// </summary>
    public class NotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value switch
            {
                null => false,
                string text => !string.IsNullOrEmpty(text),
                ICollection collection => collection.Count > 0,
                _ => true
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
