using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class EditorPlaceHolderTextConverter : IValueConverter
    {
        // Leerer Text → Platzhaltertext aus dem Parameter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            // Whitespace-only text is not empty and is shown as it is. A non-string parameter
            // yields null.
            return string.IsNullOrEmpty(sText) ? parameter as string : sText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
