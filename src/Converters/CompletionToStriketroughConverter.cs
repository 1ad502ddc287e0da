/*
 * Converts a bool binding to a text decoration for one-way display: true strikes the text through
 * and false leaves it plain.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalbeNex.app.Converters
{
    class CompletionToStriketroughConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws at the cast.
            return (bool)value ? TextDecorations.Strikethrough : TextDecorations.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
