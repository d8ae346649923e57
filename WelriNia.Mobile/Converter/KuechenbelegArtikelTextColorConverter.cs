using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    /// <summary>
    /// Value must be a bool; null throws. Gray is darker than the LightGray used for deleted
    /// bookings.
    /// </summary>
    public class KuechenbelegArtikelTextColorConverter : IValueConverter
    {
        // Bereits auf einem Küchenbeleg gedruckte Positionen grau, neue schwarz
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Color.Gray : Color.Black;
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
