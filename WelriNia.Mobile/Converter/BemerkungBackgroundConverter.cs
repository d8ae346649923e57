using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriNia.Mobile.Converter
{
    public class BemerkungBackgroundConverter : IValueConverter
    {
        // Zugeordnete Bemerkungen hervorheben
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a boxed bool. A null value throws instead of falling back to Color.Default.
            return (bool)value ? Color.LightGray : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
