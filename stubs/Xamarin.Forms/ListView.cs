// Stand-in for Xamarin.Forms (not served here): a ListView that realises one cell per item from its
// ItemTemplate, follows collection changes, and on a tap selects the item and raises ItemTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView),
            propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView),
            propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).Rebuild());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView),
            defaultBindingMode: BindingMode.OneWayToSource);

        readonly List<Cell> _cells = new List<Cell>();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;
        public bool HasUnevenRows { get; set; }
        public ListViewCachingStrategy CachingStrategy { get; set; }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        internal IReadOnlyList<Cell> Cells => _cells;

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_cells);

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                    _cells.Insert(e.NewStartingIndex + i, CreateCell(e.NewItems[i]));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
            {
                _cells.RemoveRange(e.OldStartingIndex, e.OldItems.Count);
            }
            else
            {
                Rebuild();
            }
        }

        void Rebuild()
        {
            _cells.Clear();
            // Without an ItemTemplate no cells are made, whereas Xamarin.Forms shows each item in
            // a text cell holding its ToString.
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
                _cells.Add(CreateCell(item));
        }

        Cell CreateCell(object item)
        {
            var cell = (Cell)ItemTemplate.CreateContent();
            cell.BindingContext = item;
            Adopt(cell);
            return cell;
        }

        // What the platform does when the user taps a row.
        internal void SendTapped(Cell cell)
        {
            var item = cell.BindingContext;
            if (SelectionMode != ListViewSelectionMode.None)
                SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, _cells.IndexOf(cell)));
        }
    }
}
