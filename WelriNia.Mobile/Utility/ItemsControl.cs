using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace WelriNia.Mobile.Utility
{
    /// <summary>
    /// Zeigt für jedes Element von ItemsSource eine Ansicht aus ItemTemplate im Layout ItemsPanel
    /// </summary>
    public class ItemsControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(propertyName: "ItemsSource",
                returnType: typeof(IEnumerable),
                declaringType: typeof(ItemsControl),
                propertyChanged: (bindable, oldValue, newValue) => ((ItemsControl)bindable).ItemsSource_Changed((IEnumerable)oldValue, (IEnumerable)newValue));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(propertyName: "ItemTemplate",
                returnType: typeof(DataTemplate),
                declaringType: typeof(ItemsControl),
                propertyChanged: (bindable, oldValue, newValue) => ((ItemsControl)bindable).Fill());

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }


        public static readonly BindableProperty ItemsPanelProperty =
            BindableProperty.Create(propertyName: "ItemsPanel",
                returnType: typeof(Layout<View>),
                declaringType: typeof(ItemsControl),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ItemsControl itemsControl = (ItemsControl)bindable;
                    itemsControl.Content = (View)newValue;
                    itemsControl.Fill();
                });

        public Layout<View> ItemsPanel
        {
            get { return (Layout<View>)GetValue(ItemsPanelProperty); }
            set { SetValue(ItemsPanelProperty, value); }
        }


        private void ItemsSource_Changed(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;

            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += ItemsSource_CollectionChanged;

            Fill();
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && ItemsPanel != null && ItemTemplate != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                    ItemsPanel.Children.Insert(e.NewStartingIndex + i, Create_View(e.NewItems[i]));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0 && ItemsPanel != null)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                    ItemsPanel.Children.RemoveAt(e.OldStartingIndex);
            }
            else
            {
                Fill();
            }
        }

        private void Fill()
        {
            if (ItemsPanel == null)
                return;

            ItemsPanel.Children.Clear();

            if (ItemsSource == null || ItemTemplate == null)
                return;

            foreach (object item in ItemsSource)
                ItemsPanel.Children.Add(Create_View(item));
        }

        private View Create_View(object item)
        {
            View view = (View)ItemTemplate.CreateContent();
            view.BindingContext = item;
            return view;
        }
    }
}
