/*
 * A binding converter that yields true only for a boxed int above zero; null or any other type,
 * such as a long, gives false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrinoRen.Converters
{
    /// <summary>
    /// True when a list's count is above zero.
    /// </summary>
    public class CountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int count && count > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back throws.
            throw new NotSupportedException();
        }
    }
}
