using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class BemerkungPreisVisibilityConverter : IValueConverter
    {
        // Zuschlag/Abschlag nur anzeigen, wenn vorhanden
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed decimal unboxes here, so int or double values throw. Negative amounts
            // are shown too.
            return (decimal)value != 0m;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
