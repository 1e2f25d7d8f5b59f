/*
 * Upper-cases the text form of any bound value using the binding's culture, or the current culture
 * when none is given; null stays null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrinoRen.Converters
{
    public class ToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture ?? CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
