/*
 * Binding converter from a byte array to an image source; null or non-array values give null, and
 * ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.IO;

namespace JalbeNex.app.Converters
{
    class ArrayToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] bmp = value as byte[];
            if (bmp == null)
            {
                return null;
            }
            // The factory makes a new stream on each read, so the image can load again.
            return ImageSource.FromStream(() => new MemoryStream(bmp));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
