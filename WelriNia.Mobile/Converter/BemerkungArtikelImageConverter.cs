using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class BemerkungArtikelImageConverter : IValueConverter
    {
        // Bemerkungen sind erst möglich, wenn der Artikel gebucht ist
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int, so null or another type throws. Zero or negative
            // gives the grey icon.
            return (int)value > 0 ? "bemerkung_32.png" : "bemerkung_grau_32.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
