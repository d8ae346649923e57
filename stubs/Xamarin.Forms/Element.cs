// Stand-in for Xamarin.Forms (not served here): the element tree (Parent, children, inherited
// BindingContext, name scopes), visual elements with resources and styles, views with gestures.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));

        Element _parent;
        internal Dictionary<string, object> NameScope;

        public string ClassId
        {
            get => (string)GetValue(ClassIdProperty);
            set => SetValue(ClassIdProperty, value);
        }

        public string StyleId { get; set; }

        public Element Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                if (value != null)
                    SetInheritedBindingContext(value.BindingContext);
            }
        }

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in LogicalChildren.ToList())
                child?.SetInheritedBindingContext(BindingContext);
        }

        internal void Adopt(Element child)
        {
            if (child != null)
                child.Parent = this;
        }

        internal object FindName(string name)
        {
            for (var element = this; element != null; element = element.Parent)
                if (element.NameScope != null && element.NameScope.TryGetValue(name, out var found))
                    return found;
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindName(name);
    }

    // A list of child elements that adopts what is added to it.
    public class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        readonly Element _owner;

        internal ElementCollection(Element owner) { _owner = owner; }

        /// <summary>
        /// Removed or replaced items keep their Parent here, whereas Xamarin.Forms sets a removed
        /// child's Parent back to null.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _owner.Adopt(item);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            _owner.Adopt(item);
        }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        /// <summary>
        /// Only a Style set on the element itself is applied, and implicit styles keyed by type in
        /// Resources are not looked up, as they are in Xamarin.Forms.
        /// </summary>
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((Style)oldValue)?.Unapply(bindable);
                ((Style)newValue)?.Apply(bindable);
            });

        ResourceDictionary _resources;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        internal bool HasResources => _resources != null;
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public event EventHandler Tapped;

        internal void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        public View()
        {
            var gestures = new ObservableCollection<IGestureRecognizer>();
            gestures.CollectionChanged += (s, e) => { foreach (var added in e.NewItems?.OfType<Element>() ?? Enumerable.Empty<Element>()) Adopt(added); };
            GestureRecognizers = gestures;
        }

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }

        internal override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
    }

    public static class ViewExtensions
    {
        // No animation runs here: the element takes its final scale at once.
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250)
        {
            view.Scale = scale;
            // The task reports true, which Xamarin.Forms uses for an animation that was cancelled,
            // while a finished animation there yields false.
            return Task.FromResult(true);
        }
    }
}
