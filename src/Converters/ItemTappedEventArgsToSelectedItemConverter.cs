using System.Globalization;

namespace IxdaLix.Converters
{
    /// <summary>
    /// Gives the tapped item of a ListView ItemTapped event.
    /// </summary>
    public class ItemTappedEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
