/*
 * Serves as one lazily created tabbed page whose tabs are picked by index. InstanceWithScreen
 * stores a route string that OnAppearing reads once to select a tab and then clears; a route that
 * matches no case leaves the current tab as it is. While the page is shown, it listens for the
 * shared form controls' settings and watch events, and each one switches to a fixed tab.
 */
using Autofac;

using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Views.Featured;
using Ralrevel.Shared.Views.Settings;
using Ralrevel.Shared.Views.Speakers;
using Ralrevel.Shared.Views.Support;
using Ralrevel.Shared.Views.Watch;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : RalrevelTabbedPage
    {
        private readonly IFormControls formControls;

        static MainPage _instance;

        /// <summary>
        /// Built on first access; because the constructor is private, every caller gets this same
        /// page.
        /// </summary>
        public static MainPage Instance => _instance ?? (_instance = new MainPage());

        private MainPage()
        {
            InitializeComponent();
            formControls = App.Container.Resolve<IFormControls>();
        }

        string _redirect;
        public static MainPage InstanceWithScreen(string screen)
        {
            // The route is only stored here and takes effect at the next OnAppearing.
            Instance._redirect = screen;
            return Instance;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            formControls.NavigateToSettingsClicked += OnNavigateToSettingsClicked;
            formControls.NavigateToWatchClicked += OnNavigateToWatchClicked;

            if (!string.IsNullOrEmpty(_redirect))
            {
                switch (_redirect)
                {
                    case "/lwc/mobile/share":
                    case "/livestream":
                        CurrentPage = Children[1];
                        break;

                    case "/schedule":
                        CurrentPage = Children[2];
                        break;

                    case "/account":
                        CurrentPage = Children[4];
                        break;

                }
                // Cleared so that a later reappearance doesn't jump back to the same tab.
                _redirect = null;
            }
        }

        protected override void OnDisappearing()
        {
            // Pairs with the subscriptions in OnAppearing so that repeated appearances don't stack
            // duplicate handlers on the shared controls.
            formControls.NavigateToSettingsClicked -= OnNavigateToSettingsClicked;
            formControls.NavigateToWatchClicked -= OnNavigateToWatchClicked;

            base.OnDisappearing();
        }

        void OnNavigateToSettingsClicked(object sender, System.EventArgs e) => CurrentPage = Children[4];
        void OnNavigateToWatchClicked(object sender, System.EventArgs e) => CurrentPage = Children[1];
    }
}
