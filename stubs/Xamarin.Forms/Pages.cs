// Stand-in for Xamarin.Forms (not served here): pages with title, toolbar items, alerts, appearing and
// the back button; TabbedPage (explicit children, or ItemsSource + ItemTemplate); NavigationPage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public sealed class AlertArguments
    {
        internal AlertArguments(string title, string message, string cancel)
        {
            Title = title;
            Message = message;
            Cancel = cancel;
        }

        public string Title { get; }
        public string Message { get; }
        public string Cancel { get; }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));

        bool _hasAppeared;

        public Page()
        {
            var items = new ElementCollection<ToolbarItem>(this);
            ToolbarItems = items;
        }

        // The platform shows alerts; here whoever listens (the host) is told, and the alert completes at once.
        internal static event EventHandler<AlertArguments> AlertRequested;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public FileImageSource Icon { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; }
        public INavigation Navigation => FindNavigationPage() ?? (INavigation)new NavigationPage.Unparented();

        internal override IEnumerable<Element> LogicalChildren => ToolbarItems;

        NavigationPage FindNavigationPage()
        {
            for (Element element = this; element != null; element = element.Parent)
                if (element is NavigationPage navigation)
                    return navigation;
            return null;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            AlertRequested?.Invoke(this, new AlertArguments(title, message, cancel));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The base page always returns false here and pops nothing, unlike Xamarin.Forms, whose
        /// base page tries to pop a modal page when it is not the application's main page.
        /// </summary>
        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        internal virtual Page VisibleChild => null;

        /// <summary>
        /// Only the OnAppearing and OnDisappearing overrides are called. This stub has no Appearing
        /// or Disappearing events, which Xamarin.Forms raises along with them.
        /// </summary>
        internal void SendAppearing()
        {
            if (_hasAppeared)
                return;
            _hasAppeared = true;
            OnAppearing();
            VisibleChild?.SendAppearing();
        }

        internal void SendDisappearing()
        {
            if (!_hasAppeared)
                return;
            VisibleChild?.SendDisappearing();
            _hasAppeared = false;
            OnDisappearing();
        }

        internal bool HasAppeared => _hasAppeared;

        public bool SendBackButtonPressed() => OnBackButtonPressed();
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        View _content;

        public View Content
        {
            get => _content;
            set { _content = value; Adopt(value); }
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));
    }

    [ContentProperty(nameof(Children))]
    public abstract class MultiPage<T> : Page where T : Page
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(MultiPage<T>),
            propertyChanged: (bindable, oldValue, newValue) => ((MultiPage<T>)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(MultiPage<T>),
            propertyChanged: (bindable, oldValue, newValue) => ((MultiPage<T>)bindable).GeneratePages());

        readonly ElementCollection<T> _children;
        T _current;

        protected MultiPage()
        {
            _children = new ElementCollection<T>(this);
            _children.CollectionChanged += (s, e) => OnChildrenChanged();
        }

        public IList<T> Children => _children;
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (_current == value)
                    return;
                var previous = _current;
                _current = value;
                OnPropertyChanged();
                if (HasAppeared)
                {
                    previous?.SendDisappearing();
                    value?.SendAppearing();
                }
                CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentPageChanged;

        internal override Page VisibleChild => CurrentPage;

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_children);

        protected override bool OnBackButtonPressed() => CurrentPage != null && CurrentPage.SendBackButtonPressed();

        void OnChildrenChanged()
        {
            if ((CurrentPage == null || !_children.Contains(CurrentPage)) && _children.Count > 0)
                CurrentPage = _children[0];
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnItemsChanged;
            GeneratePages();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && ItemTemplate != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                    _children.Insert(e.NewStartingIndex + i, CreatePage(e.NewItems[i]));
            }
            else
            {
                GeneratePages();
            }
        }

        // Pages made from ItemsSource take the place of the explicit children.
        void GeneratePages()
        {
            if (ItemsSource == null || ItemTemplate == null)
                return;
            _children.Clear();
            foreach (var item in ItemsSource)
                _children.Add(CreatePage(item));
        }

        T CreatePage(object item)
        {
            var page = (T)ItemTemplate.CreateContent();
            page.BindingContext = item;
            return page;
        }
    }

    public class TabbedPage : MultiPage<Page> { }

    public class NavigationPage : Page, INavigation
    {
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage(Page root)
        {
            _stack.Add(root);
            Adopt(root);
        }

        public Page CurrentPage => _stack[_stack.Count - 1];

        internal override Page VisibleChild => CurrentPage;

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_stack);

        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);

        /// <summary>
        /// The returned task is already complete, with no animation and no Pushed event, whereas
        /// Xamarin.Forms completes it once the platform has shown the page.
        /// </summary>
        public Task PushAsync(Page page)
        {
            CurrentPage.SendDisappearing();
            _stack.Add(page);
            Adopt(page);
            if (HasAppeared)
                page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (_stack.Count == 1)
                return Task.FromResult<Page>(null);
            var page = CurrentPage;
            page.SendDisappearing();
            _stack.RemoveAt(_stack.Count - 1);
            if (HasAppeared)
                CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage.SendBackButtonPressed())
                return true;
            if (_stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return false;
        }

        // Navigation of a page that is not (yet) on a navigation stack goes nowhere, as with the framework.
        internal sealed class Unparented : INavigation
        {
            public Task PushAsync(Page page) => Task.FromException(new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage."));
            public Task<Page> PopAsync() => Task.FromResult<Page>(null);
        }
    }
}
