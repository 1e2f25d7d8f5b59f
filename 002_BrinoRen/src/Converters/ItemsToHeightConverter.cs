using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrinoRen.Converters
{
    /// <summary>
    /// Height of a list from its item count (bound to the list's Count, no parameter).
    /// </summary>
    public class ItemsToHeightConverter : IValueConverter
    {
        private const double ItemHeight = 100d;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int count ? count * ItemHeight : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
