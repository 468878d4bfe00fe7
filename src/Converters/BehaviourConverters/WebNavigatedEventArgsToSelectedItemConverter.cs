using System.Globalization;

namespace IxdaLix.Converters.BehaviourConverters
{
    /// <summary>
    /// Hands the WebNavigatedEventArgs themselves to the command. The Navigated commands the pages
    /// bind take no parameter, so for them the value only tells that a page finished loading.
    /// </summary>
    public class WebNavigatedEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as WebNavigatedEventArgs;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
