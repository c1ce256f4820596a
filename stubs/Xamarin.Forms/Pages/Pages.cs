// Stand-in for Xamarin.Forms: Page (appearing, back button, alerts, navigation proxy), ContentPage, NavigationPage, MultiPage/TabbedPage.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Internals
{
    public class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();

        public void SetResult(bool result) => Result.TrySetResult(result);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);

        public static bool GetUseSafeArea(BindableObject element) => (bool)element.GetValue(UseSafeAreaProperty);

        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
    }
}

namespace Xamarin.Forms
{
    public interface IPageContainer<out T> where T : Page
    {
        T CurrentPage { get; }
    }

    public partial class Page
    {
        public const string AlertSignalName = "Xamarin.SendAlert";

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);

        INavigation _navigation;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        internal bool HasAppeared { get; private set; }
        internal View TitleView { get; set; }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        public void SendAppearing()
        {
            if (HasAppeared)
                return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            (this as IPageContainer<Page>)?.CurrentPage?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared)
                return;
            HasAppeared = false;
            (this as IPageContainer<Page>)?.CurrentPage?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application application) || application.MainPage == this)
                return false;
            Navigation.PopModalAsync();
            return true;
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        /// <summary>
        /// This stub sends the alert message at once, even before the page is shown on a platform;
        /// Xamarin.Forms queues it until the page is platform-enabled.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var args = new AlertArguments(title, message, accept, cancel);
            MessagingCenter.Send(this, AlertSignalName, args);
            return args.Result.Task;
        }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        internal override INavigation GetNavigation() => _navigation ?? (_navigation = new NavigationProxy(this));

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (TitleView != null)
                SetInheritedBindingContext(TitleView, BindingContext);
        }
    }

    sealed class NavigationProxy : INavigation
    {
        readonly Page _page;

        public NavigationProxy(Page page)
        {
            _page = page;
        }

        NavigationPage Navigation
        {
            get
            {
                for (Element element = _page; element != null; element = element.Parent)
                {
                    if (element is NavigationPage navigationPage)
                        return navigationPage;
                }
                return null;
            }
        }

        NavigationPage Required => Navigation ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public IReadOnlyList<Page> NavigationStack => Navigation?.Stack ?? new Page[0];
        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalStack ?? new Page[0];

        public Task PushAsync(Page page) => Required.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => Required.PushAsync(page, animated);
        public Task<Page> PopAsync() => Required.PopAsync();
        public Task<Page> PopAsync(bool animated) => Required.PopAsync(animated);
        public Task PopToRootAsync() => Required.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => Required.PopToRootAsync(animated);
        public Task PushModalAsync(Page page) => Application.Current.PushModal(page);
        /// <summary>
        /// The animated flag is ignored in this stub; in Xamarin.Forms it decides whether the modal
        /// transition is animated.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated) => Application.Current.PushModal(page);
        public Task<Page> PopModalAsync() => Application.Current.PopModal();
        public Task<Page> PopModalAsync(bool animated) => Application.Current.PopModal();
        public void InsertPageBefore(Page page, Page before) => Required.InsertPageBefore(page, before);
        public void RemovePage(Page page) => Required.RemovePage(page);
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), propertyChanged: Logical.Swap);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page, IPageContainer<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (oldValue is View oldView)
                    oldView.Parent = null;
                if (bindable is Page page)
                    page.TitleView = (View)newValue;
                if (newValue is View newView)
                    newView.Parent = (Element)bindable;
            });

        readonly List<Page> _stack = new List<Page>();
        Page _currentPage;

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            _stack.Add(root);
            AddLogicalChild(root);
            CurrentPage = root;
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public Page CurrentPage
        {
            get => _currentPage;
            private set
            {
                OnPropertyChanging();
                _currentPage = value;
                OnPropertyChanged();
            }
        }

        public Page RootPage => _stack.FirstOrDefault();

        internal IReadOnlyList<Page> Stack => _stack.AsReadOnly();

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The animated flag is ignored and the push completes at once in this stub; Xamarin.Forms
        /// animates the push when the flag is true.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            var previous = CurrentPage;
            _stack.Add(page);
            AddLogicalChild(page);
            CurrentPage = page;
            if (HasAppeared)
            {
                previous?.SendDisappearing();
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => Task.FromResult(PopTo(_stack.Count - 1));

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated) => Task.FromResult(PopTo(1));

        Page PopTo(int depth)
        {
            if (depth < 1 || _stack.Count <= depth)
                return null;
            var top = CurrentPage;
            var removed = _stack.GetRange(depth, _stack.Count - depth);
            _stack.RemoveRange(depth, removed.Count);
            CurrentPage = _stack[depth - 1];
            if (HasAppeared)
            {
                top.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            removed.ForEach(RemoveLogicalChild);
            return top;
        }

        /// <summary>
        /// In this stub a before page that is not in the stack gives IndexOf -1, so Insert throws
        /// ArgumentOutOfRangeException, and a page that is already in the stack is added a second
        /// time; Xamarin.Forms checks both cases first and throws ArgumentException.
        /// </summary>
        internal void InsertPageBefore(Page page, Page before)
        {
            _stack.Insert(_stack.IndexOf(before), page);
            AddLogicalChild(page);
        }

        /// <summary>
        /// Removing the current page when it is also the root does nothing here, because PopTo(0)
        /// returns null; Xamarin.Forms throws InvalidOperationException in that case, and it throws
        /// ArgumentException for a page that is not in the stack, which List.Remove here silently
        /// ignores.
        /// </summary>
        internal void RemovePage(Page page)
        {
            if (page == CurrentPage)
            {
                PopTo(_stack.Count - 1);
                return;
            }
            _stack.Remove(page);
            RemoveLogicalChild(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true)
                return true;
            if (_stack.Count > 1)
            {
                PopTo(_stack.Count - 1);
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    [ContentProperty(nameof(Children))]
    public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();
        T _currentPage;

        protected MultiPage()
        {
            TrackChildren(_children);
            _children.CollectionChanged += (sender, e) =>
            {
                if (_currentPage == null || !_children.Contains(_currentPage))
                    CurrentPage = _children.FirstOrDefault();
            };
        }

        public IList<T> Children => _children;

        public T CurrentPage
        {
            get => _currentPage;
            set
            {
                if (_currentPage == value)
                    return;
                var previous = _currentPage;
                OnPropertyChanging();
                _currentPage = value;
                OnPropertyChanged();
                OnCurrentPageChanged();
                if (HasAppeared)
                {
                    previous?.SendDisappearing();
                    value?.SendAppearing();
                }
            }
        }

        public event EventHandler CurrentPageChanged;

        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);

        protected override bool OnBackButtonPressed() => CurrentPage?.SendBackButtonPressed() == true || base.OnBackButtonPressed();
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }
}
