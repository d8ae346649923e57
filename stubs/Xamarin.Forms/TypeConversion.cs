// Stand-in for Xamarin.Forms (not served here): the conversions a binding or a XAML literal needs
// (string <-> numbers in the current culture, string -> Color/Thickness/GridLength/LayoutOptions/Keyboard,
// named font sizes, enums, implicit operators such as string -> FileImageSource).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    static class TypeConversion
    {
        public static object ConvertTo(object value, Type type)
        {
            if (type == typeof(object))
                return value;
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            var implicitOperator = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == target && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOperator != null)
                return implicitOperator.Invoke(null, new[] { value });
            if (value is string text)
                return FromString(text, target);
            if (target.IsEnum)
                return Enum.ToObject(target, value);
            return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        public static object FromString(string text, Type target)
        {
            text = text.Trim();
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            if (target == typeof(Color))
                return Color.Parse(text);
            if (target == typeof(Thickness))
                return Thickness.Parse(text);
            if (target == typeof(GridLength))
                return GridLength.Parse(text);
            if (target == typeof(LayoutOptions))
                return LayoutOptions.Parse(text);
            if (target == typeof(Keyboard))
                return Keyboard.Parse(text);
            if (target == typeof(bool))
                return bool.Parse(text);
            return System.Convert.ChangeType(text, target, CultureInfo.CurrentCulture);
        }

        // A literal in XAML is culture-invariant; named font sizes stand for their size.
        public static object FromXamlLiteral(string text, Type target, string propertyName)
        {
            var plain = Nullable.GetUnderlyingType(target) ?? target;
            if (propertyName == "FontSize" && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return NamedSize(text);
            if (plain == typeof(double) || plain == typeof(float) || plain == typeof(int) || plain == typeof(decimal))
                return System.Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
            if (plain == typeof(string) || plain == typeof(object))
                return text;
            return ConvertTo(text, target);
        }

        static double NamedSize(string name)
        {
            switch (name)
            {
                case "Micro": return 10;
                case "Small": return 14;
                case "Medium": return 17;
                case "Large": return 22;
                // An unknown name gives 14 here, whereas the Xamarin.Forms font size converter
                // throws for a name it does not know.
                default: return 14;
            }
        }
    }
}
