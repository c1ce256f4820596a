// Stand-in for Xamarin.Forms: Application (MainPage, modal stack, lifecycle, app links) and the app link contracts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface IAppLinkEntry
    {
        Uri AppLinkUri { get; set; }
        string Description { get; set; }
        bool IsLinkActive { get; set; }
        IDictionary<string, string> KeyValues { get; }
        ImageSource Thumbnail { get; set; }
        string Title { get; set; }
    }

    public interface IAppLinks
    {
        void DeregisterLink(IAppLinkEntry appLink);

        void DeregisterLink(Uri appLinkUri);

        void RegisterLink(IAppLinkEntry appLink);
    }

    public class AppLinkEntry : IAppLinkEntry
    {
        public Uri AppLinkUri { get; set; }
        public string Description { get; set; }
        public bool IsLinkActive { get; set; }
        public IDictionary<string, string> KeyValues { get; } = new Dictionary<string, string>();
        public ImageSource Thumbnail { get; set; }
        public string Title { get; set; }
    }

    public partial class Application
    {
        readonly List<Page> _modalStack = new List<Page>();
        Page _mainPage;
        IAppLinks _appLinks;

        public Application()
        {
            Current = this;
        }

        public Page MainPage
        {
            get => _mainPage;
            // In this stub a null value is accepted and clears the main page; Xamarin.Forms throws
            // ArgumentNullException for a null MainPage.
            set
            {
                if (_mainPage == value)
                    return;
                OnPropertyChanging();
                Top?.SendDisappearing();
                _modalStack.ForEach(page => page.Parent = null);
                _modalStack.Clear();
                RemoveLogicalChild(_mainPage);
                _mainPage = value;
                AddLogicalChild(value);
                value?.SendAppearing();
                OnPropertyChanged();
            }
        }

        internal IReadOnlyList<Page> ModalStack => _modalStack.AsReadOnly();

        Page Top => _modalStack.LastOrDefault() ?? _mainPage;

        public IAppLinks AppLinks => _appLinks ?? (_appLinks = DependencyService.Get<IAppLinks>())
            ?? throw new ArgumentException("No IAppLinks implementation was found, if in Android make sure you installed the Xamarin.Forms.AppLinks");

        /// <summary>
        /// The task completes at once, and this stub raises the appearing and disappearing calls
        /// itself; in Xamarin.Forms the task completes only after the platform has shown the modal
        /// page.
        /// </summary>
        internal Task PushModal(Page page)
        {
            var previous = Top;
            _modalStack.Add(page);
            page.Parent = this;
            previous?.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            var page = _modalStack.LastOrDefault();
            if (page == null)
                return Task.FromResult<Page>(null);
            _modalStack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
            Top?.SendAppearing();
            return Task.FromResult(page);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnAppLinkRequestReceived(Uri uri)
        {
        }

        public void SendStart() => OnStart();

        public void SendSleep() => OnSleep();

        public void SendResume() => OnResume();

        public void SendOnAppLinkRequestReceived(Uri uri) => OnAppLinkRequestReceived(uri);
    }
}
