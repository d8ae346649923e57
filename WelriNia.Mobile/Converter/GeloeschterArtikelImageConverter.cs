using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    /// <summary>
    /// Value must be a bool; null or another type throws InvalidCastException.
    /// </summary>
    public class GeloeschterArtikelImageConverter : IValueConverter
    {
        // Gelöschte Buchungen lassen sich zurückholen, die anderen löschen
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? "abbrechen_32.png" : "loeschen_32.png";
        }

        /// <summary>
        /// Only for one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
