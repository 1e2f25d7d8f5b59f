/*
 * Hands only the tapped item to a command in place of the full ItemTapped arguments, as
 * EventToCommandBehavior's EventArgsConverter would need. Any other argument type, or null, gives
 * null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrinoRen.Converters
{
    /// <summary>
    /// Turns a ListView's ItemTapped arguments into the tapped item.
    /// </summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported and throws.
            throw new NotSupportedException();
        }
    }
}
