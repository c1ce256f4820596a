/*
 * Base page for view-model-backed screens. It resolves its view model from the app container,
 * binds it, and hands it this page for navigation. Each appearance loads the cached model,
 * registers events, initializes data with any navigation data, and records a screen view; each
 * disappearance deregisters events. The navigation methods pass data to the target page before
 * showing it.
 */
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Core.ViewModel.Interface;
using Ralrevel.Shared.Services.Tracking;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Pages
{
    public class BaseContentPage<TViewModel> : ContentPage, INavigablePage, IContentDataPage where TViewModel : IViewModel
    {
        private object _navigationData;

        public BaseContentPage()
        {
            // Resolving in the constructor means App.Container must already be built before any
            // page is created.
            ViewModel = App.Container.Resolve<TViewModel>();
            BindingContext = ViewModel;
            ViewModel.InjectNavigationService(this);
        }

        public TViewModel ViewModel { get; }

        public void SetNavigationData(object navigationData)
        {
            _navigationData = navigationData;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to a page reloads the cached model and
            // re-registers events. The matching deregistration is in OnDisappearing.
            ViewModel.LoadCacheModel();
            ViewModel.RegisterEvents();
            await ViewModel.InitializeViewModelData(_navigationData);

            // Tracked only after initialization finishes, under the page's concrete type name.
            App.Container.Resolve<IAnalyticsService>().ScreenViewed(GetType().Name);
        }

        protected override void OnDisappearing()
        {
            ViewModel.DeregisterEvents();

            base.OnDisappearing();
        }

        public Task NavigateToPageAsync(Page page, object navigationData = null)
        {
            (page as IContentDataPage)?.SetNavigationData(navigationData);
            return Navigation.PushAsync(page);
        }

        public Task NavigateToModalAsync(Page page, object navigationData = null)
        {
            (page as IContentDataPage)?.SetNavigationData(navigationData);
            return Navigation.PushModalAsync(page);
        }

        public Task PushModalAsync(Page page) => Navigation.PushModalAsync(page);

        public Task PopModalAsync(bool animated = false) => Navigation.PopModalAsync(animated);

        public Task PopAsync(bool animated = false) => Navigation.PopAsync(animated);

        public void MoveToPage(Page page, object navigationData = null)
        {
            (page as IContentDataPage)?.SetNavigationData(navigationData);
            // Replaces the whole main page rather than pushing, so the existing navigation stack
            // is discarded.
            Application.Current.MainPage = page;
        }
    }
}
