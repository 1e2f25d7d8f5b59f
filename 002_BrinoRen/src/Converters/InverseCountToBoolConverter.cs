using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrinoRen.Converters
{
    /// <summary>
    /// True when a list is empty (count zero or no count), e.g. to show an "empty" message.
    /// </summary>
    public class InverseCountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is int count && count > 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
