using IxdaLix.Constants;
using System.Globalization;

namespace IxdaLix.Converters
{
    public class BorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a bool; true (error) gives the warning colour, false the light grey.
            return (bool)value ? AlrevelColors.alrevel_varselRod : AlrevelColors.alrevel_lysereGra;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? AlrevelColors.alrevel_varselRod : AlrevelColors.alrevel_lysereGra;
        }
    }
}
