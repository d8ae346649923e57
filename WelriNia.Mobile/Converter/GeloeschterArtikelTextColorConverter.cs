using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    /// <summary>
    /// Value must be a bool; null or another type throws InvalidCastException.
    /// </summary>
    public class GeloeschterArtikelTextColorConverter : IValueConverter
    {
        // Gelöschte Buchungen grau
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Color.LightGray : Color.Black;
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
