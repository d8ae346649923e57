// Stand-in for Xamarin.Forms (not served here): the application with its MainPage and resources,
// resource dictionaries, and styles whose setters apply beneath the element's own values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        ResourceDictionary _resources;
        Page _mainPage;

        public Application() { Current = this; }

        public static Application Current { get; set; }

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                _mainPage = value;
                Adopt(value);
            }
        }

        protected virtual void OnStart() { }

        // What the platform does when the app is shown: start it and let its page appear.
        internal void SendStart()
        {
            OnStart();
            MainPage?.SendAppearing();
        }
    }

    public sealed class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string key, object value) => _values.Add(key, value);

        public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);

        public object this[string index]
        {
            get
            {
                if (_values.TryGetValue(index, out var value))
                    return value;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set => _values[index] = value;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType; }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        /// <summary>
        /// Only the setters are applied, whereas a Xamarin.Forms Style also applies its BasedOn
        /// style, triggers and behaviors.
        /// </summary>
        internal void Apply(BindableObject target)
        {
            foreach (var setter in Setters)
                target.SetStyleValue(setter.Property, setter.Value);
        }

        internal void Unapply(BindableObject target)
        {
            foreach (var setter in Setters)
                target.ClearStyleValue(setter.Property);
        }
    }
}
