// Stand-in for Xamarin.Forms (not served here): layouts and their children, Grid with its attached
// row/column properties, content views, cells and data templates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = new ElementCollection<T>(this); }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout));

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public class FlexLayout : Layout<View>
    {
        /// <summary>
        /// Wrap and JustifyContent are plain properties here, so they cannot take bindings or
        /// styles, while in Xamarin.Forms they are bindable.
        /// </summary>
        public FlexWrap Wrap { get; set; }
        public FlexJustify JustifyContent { get; set; }
    }

    public sealed class RowDefinition : BindableObject
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        /// <summary>
        /// Row and column spacing start at 0 here, while a Xamarin.Forms Grid defaults both to 6.
        /// </summary>
        public double RowSpacing { get; set; }
        public double ColumnSpacing { get; set; }

        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (bindable, oldValue, newValue) => ((Element)bindable).Adopt((Element)newValue));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        View _content;

        public ScrollOrientation Orientation { get; set; }

        public View Content
        {
            get => _content;
            set { _content = value; Adopt(value); }
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));
    }

    public abstract class Cell : Element { }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set { _view = value; Adopt(value); }
        }

        internal override IEnumerable<Element> LogicalChildren => new[] { View }.Where(v => v != null);
    }

    public class DataTemplate
    {
        readonly Func<object> _loadTemplate;

        public DataTemplate(Func<object> loadTemplate) { _loadTemplate = loadTemplate; }

        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type)) { }

        public object CreateContent() => _loadTemplate();
    }
}
