using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class EditorPlaceHolderColorConverter : IValueConverter
    {
        // Leerer Text → Platzhalter grau, sonst schwarz
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values are treated like empty text and get the grey placeholder colour.
            return string.IsNullOrEmpty(value as string) ? Color.Gray : Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
