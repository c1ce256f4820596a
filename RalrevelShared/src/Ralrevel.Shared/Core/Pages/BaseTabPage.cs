/*
 * Base for tab pages bound to a view model. The constructor puts a TitlebarControl in the
 * navigation title view. Each time the page appears, it reports itself to the application state
 * resolved from the container, then runs the base appearing logic. Subclasses can override
 * NavigationState and fade a page element named PullDownTitle in or out.
 */
using Autofac;
using Ralrevel.Shared.Controls.Title;
using Ralrevel.Shared.Controls.Titlebar;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Core.ViewModel.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Pages
{
    public class BaseTabPage<TViewModel> : BaseContentPage<TViewModel>, ITabPage where TViewModel : IViewModel
    {
        public BaseTabPage()
        {
            NavigationPage.SetTitleView(this, new TitlebarControl());
        }

        public virtual NavigationStates NavigationState => NavigationStates.Default;

        protected override void OnAppearing()
        {
            App.Container.Resolve<IApplicationState>().MoveToPage(this);

            base.OnAppearing();
        }

        /// <summary>
        /// If the page has no element with this name, the lookup yields null and the call does
        /// nothing.
        /// </summary>
        protected void FadeInTitle() => FindByName<PullDownTitle>("PullDownTitle")?.FadeIn();

        protected void FadeOutTitle() => FindByName<PullDownTitle>("PullDownTitle")?.FadeOut();
    }
}
