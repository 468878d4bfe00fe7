using System.Globalization;

namespace IxdaLix.Converters.BehaviourConverters
{
    /// <summary>
    /// Gives the selected item of an ItemSelected event; null when the selection was cleared.
    /// </summary>
    public class ItemSelectedEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SelectedItemChangedEventArgs)?.SelectedItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
