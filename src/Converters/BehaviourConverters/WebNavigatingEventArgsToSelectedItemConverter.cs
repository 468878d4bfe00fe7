using System.Globalization;

namespace IxdaLix.Converters.BehaviourConverters
{
    /// <summary>
    /// Hands the WebNavigatingEventArgs themselves to the command, so the page model can read the
    /// address and set Cancel. Anything else gives null.
    /// </summary>
    public class WebNavigatingEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as WebNavigatingEventArgs;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
