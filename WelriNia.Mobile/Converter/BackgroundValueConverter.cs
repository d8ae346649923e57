using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class BackgroundValueConverter : IValueConverter
    {
        // Farbe als Text (#RRGGBB) → Farbe
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sFarbe = value as string;
            // Non-string values count as empty and give Color.Default. ConvertBack throws, so this
            // supports one-way bindings only.
            return string.IsNullOrEmpty(sFarbe) ? Color.Default : Color.FromHex(sFarbe);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
