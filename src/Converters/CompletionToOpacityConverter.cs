/*
 * Converts a bool binding to an opacity for one-way display: true gives 0.5 and false gives 1.0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalbeNex.app.Converters
{
    class CompletionToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws at the cast.
            return (bool)value ? 0.5 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
