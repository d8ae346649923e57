// Stand-in for Xamarin.Forms (not served here): value types, enums, event arguments, ContentProperty
// and the DependencyService that finds [assembly: Dependency(typeof(X))] implementations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public struct Color : IEquatable<Color>
    {
        readonly bool _isDefault;

        public Color(double r, double g, double b, double a = 1)
        {
            R = r; G = g; B = b; A = a;
            _isDefault = false;
        }

        Color(bool isDefault) : this(-1, -1, -1, -1) { _isDefault = isDefault; }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => _isDefault;

        public static Color Default => new Color(true);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Orange = FromRgb(255, 165, 0);

        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);

        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8)
                return Default;
            int part(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
            return FromRgba(part(2), part(4), part(6), part(0));
        }

        /// <summary>
        /// Xamarin.Forms always writes #AARRGGBB and truncates each channel. This stub rounds,
        /// leaves out the alpha pair when A is 1 (White gives #FFFFFF), and writes Default for the
        /// default color.
        /// </summary>
        public string ToHex()
        {
            if (_isDefault) return "Default";
            int part(double v) => (int)Math.Round(v * 255);
            return A >= 1 ? $"#{part(R):X2}{part(G):X2}{part(B):X2}" : $"#{part(A):X2}{part(R):X2}{part(G):X2}{part(B):X2}";
        }

        internal static Color Parse(string text)
        {
            // Only a #hex text or the name of one of the few static colors defined here is
            // understood, whereas the Xamarin.Forms color converter also reads rgb(), rgba(),
            // hsl() and hsla() forms and many more named colors.
            if (text.StartsWith("#")) return FromHex(text);
            var named = typeof(Color).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named != null) return (Color)named.GetValue(null);
            var property = typeof(Color).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (property != null) return (Color)property.GetValue(null);
            throw new FormatException("Keine Farbe: " + text);
        }

        public bool Equals(Color other) => _isDefault == other._isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => (R, G, B, A, _isDefault).GetHashCode();
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        /// <summary>
        /// Xamarin.Forms gives a bracketed text listing the channels, hue, saturation and
        /// luminosity, while this stub gives the hex form.
        /// </summary>
        public override string ToString() => ToHex();
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        internal static Thickness Parse(string text)
        {
            var v = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            switch (v.Length)
            {
                case 1: return new Thickness(v[0]);
                case 2: return new Thickness(v[0], v[1]);
                case 4: return new Thickness(v[0], v[1], v[2], v[3]);
                default: throw new FormatException("Kein Abstand: " + text);
            }
        }
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

        internal static GridLength Parse(string text)
        {
            if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (text.EndsWith("*"))
                return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        internal static LayoutOptions Parse(string text)
        {
            var field = typeof(LayoutOptions).GetField(text, BindingFlags.Public | BindingFlags.Static);
            if (field == null) throw new FormatException("Keine Ausrichtung: " + text);
            return (LayoutOptions)field.GetValue(null);
        }
    }

    public class Keyboard
    {
        readonly string _name;
        Keyboard(string name) { _name = name; }

        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");

        /// <summary>
        /// Only Default, Chat and Numeric exist here, so a name that Xamarin.Forms accepts, such as
        /// Email, Telephone or Url, throws FormatException in this stub.
        /// </summary>
        internal static Keyboard Parse(string text)
        {
            var property = typeof(Keyboard).GetProperty(text, BindingFlags.Public | BindingFlags.Static);
            if (property == null) throw new FormatException("Keine Tastatur: " + text);
            return (Keyboard)property.GetValue(null);
        }

        public override string ToString() => _name;
    }

    public abstract class ImageSource : Element { }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource source) => source?.File;
        public override string ToString() => File;
    }

    public enum TextAlignment { Start, Center, End }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum FlexWrap { NoWrap, Wrap, Reverse }
    public enum FlexJustify { Start, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum ListViewSelectionMode { None, Single }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }
    public enum ToolbarItemOrder { Default, Primary, Secondary }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(typeof(T), out var instance))
                {
                    var implementor = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                        .Select(d => d.Implementor)
                        .FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                    if (implementor == null)
                        return null;
                    instance = Activator.CreateInstance(implementor);
                    Instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}
