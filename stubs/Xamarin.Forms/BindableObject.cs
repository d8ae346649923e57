// Stand-in for Xamarin.Forms (not served here): bindable properties and objects, with local values,
// style values, defaults, change callbacks and an inherited BindingContext.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode, BindingPropertyChangedDelegate propertyChanged)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null);
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            PropertyChanged = propertyChanged;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }

        /// <summary>
        /// Unlike Xamarin.Forms, there are no validateValue, propertyChanging, coerceValue or
        /// defaultValueCreator parameters, so a value set here is never validated or coerced.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged);

        public override string ToString() => DeclaringType.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> _localValues = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, object> _styleValues = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        object _bindingContext;
        bool _bindingContextSet;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => _bindingContext;
            set { _bindingContextSet = true; ApplyBindingContext(value); }
        }

        internal void SetInheritedBindingContext(object context)
        {
            if (!_bindingContextSet)
                ApplyBindingContext(context);
        }

        void ApplyBindingContext(object context)
        {
            if (ReferenceEquals(_bindingContext, context))
                return;
            _bindingContext = context;
            foreach (var binding in new List<BindingExpression>(_bindings.Values))
                binding.Apply();
            OnBindingContextChanged();
            OnPropertyChanged(nameof(BindingContext));
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnBindingContextChanged() { }

        public object GetValue(BindableProperty property)
        {
            if (_localValues.TryGetValue(property, out var value)) return value;
            if (_styleValues.TryGetValue(property, out value)) return value;
            return property.DefaultValue;
        }

        /// <summary>
        /// A local value leaves any binding on the property in place, so the next change at the
        /// source overwrites it, whereas Xamarin.Forms SetValue removes OneWay and OneTime bindings
        /// from the property.
        /// </summary>
        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false);

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
        {
            value = TypeConversion.ConvertTo(value, property.ReturnType);
            var old = GetValue(property);
            _localValues[property] = value;
            if (!fromBinding && _bindings.TryGetValue(property, out var binding))
                binding.PushToSource();
            if (!Equals(old, value))
                RaiseChanged(property, old, value);
        }

        internal void SetStyleValue(BindableProperty property, object value)
        {
            var old = GetValue(property);
            _styleValues[property] = TypeConversion.ConvertTo(value, property.ReturnType);
            var now = GetValue(property);
            if (!Equals(old, now))
                RaiseChanged(property, old, now);
        }

        internal void ClearStyleValue(BindableProperty property)
        {
            var old = GetValue(property);
            _styleValues.Remove(property);
            var now = GetValue(property);
            if (!Equals(old, now))
                RaiseChanged(property, old, now);
        }

        /// <summary>
        /// Only PropertyChanged and the property's own callback run here, while Xamarin.Forms also
        /// raises PropertyChanging before the value changes.
        /// </summary>
        void RaiseChanged(BindableProperty property, object old, object now)
        {
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, now);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            // Any BindingBase other than Binding fails this cast with an InvalidCastException,
            // unlike Xamarin.Forms, which also accepts other binding kinds.
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            _bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (_bindings.TryGetValue(property, out var old))
            {
                old.Detach();
                _bindings.Remove(property);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }
}
