// Stand-in for Xamarin.Forms (not served here): bindings with path (also "."), Source, Converter,
// StringFormat and Mode, following INotifyPropertyChanged along the path.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding() { }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }

    sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly Binding _binding;
        readonly List<INotifyPropertyChanged> _observed = new List<INotifyPropertyChanged>();
        object _leafOwner;
        PropertyInfo _leafProperty;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = target;
            _property = property;
            _binding = binding;
        }

        BindingMode Mode => _binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : _binding.Mode;

        /// <summary>
        /// Segments are plain property names split at dots, so an indexer segment such as Items[0]
        /// finds no property and yields no value, unlike Xamarin.Forms, which resolves indexers.
        /// </summary>
        string[] Parts
        {
            get
            {
                var path = (_binding.Path ?? "").Trim();
                return path == "" || path == "." ? new string[0] : path.Split('.');
            }
        }

        public void Apply()
        {
            Detach();
            object current = _binding.Source ?? _target.BindingContext;
            var parts = Parts;
            _leafOwner = null;
            _leafProperty = null;
            for (int i = 0; i < parts.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged observable)
                {
                    observable.PropertyChanged += OnSourceChanged;
                    _observed.Add(observable);
                }
                var info = current.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
                if (info == null)
                {
                    current = null;
                    break;
                }
                if (i == parts.Length - 1)
                {
                    _leafOwner = current;
                    _leafProperty = info;
                }
                current = info.GetValue(current);
            }
            if (current == null && parts.Length > 0 && _leafProperty == null)
                return;
            if (Mode == BindingMode.OneWayToSource)
            {
                PushToSource();
                return;
            }
            _target.SetValueCore(_property, ToTarget(current), true);
        }

        object ToTarget(object value)
        {
            if (_binding.Converter != null)
                value = _binding.Converter.Convert(value, _property.ReturnType, _binding.ConverterParameter, CultureInfo.CurrentCulture);
            if (_binding.StringFormat != null)
                value = string.Format(_binding.StringFormat, value);
            try
            {
                // A null value always gives the property's default, as this binding has no
                // TargetNullValue or FallbackValue as Xamarin.Forms bindings do.
                return value == null ? _property.DefaultValue : TypeConversion.ConvertTo(value, _property.ReturnType);
            }
            catch (Exception)
            {
                return _property.DefaultValue;
            }
        }

        public void PushToSource()
        {
            var mode = Mode;
            if ((mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) || _leafProperty == null || !_leafProperty.CanWrite)
                return;
            object value = _target.GetValue(_property);
            try
            {
                if (_binding.Converter != null)
                    value = _binding.Converter.ConvertBack(value, _leafProperty.PropertyType, _binding.ConverterParameter, CultureInfo.CurrentCulture);
                value = TypeConversion.ConvertTo(value, _leafProperty.PropertyType);
            }
            catch (Exception)
            {
                return; // a value the source cannot take leaves the source as it is
            }
            if (!Equals(_leafProperty.GetValue(_leafOwner), value))
                _leafProperty.SetValue(_leafOwner, value);
        }

        /// <summary>
        /// Mode is not checked, so OneTime bindings follow source changes here as well, unlike
        /// Xamarin.Forms, where they update only when the binding context changes.
        /// </summary>
        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || Array.IndexOf(Parts, e.PropertyName) >= 0)
                Apply();
        }

        public void Detach()
        {
            foreach (var observable in _observed)
                observable.PropertyChanged -= OnSourceChanged;
            _observed.Clear();
        }
    }
}
