using System.Globalization;
using System.Linq;

namespace IxdaLix.Converters.BehaviourConverters
{
    /// <summary>
    /// Gives the item a single-selection CollectionView selected; null when the selection was
    /// cleared.
    /// </summary>
    public class SingleSelectionChangedEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SelectionChangedEventArgs)?.CurrentSelection?.FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
