/*
 * A password reset settings page, typed to its view model via the base tab page and exposed as one
 * shared instance.
 */
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.ViewModels;
using Ralrevel.Shared.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : Core.Pages.BaseTabPage<ResetPasswordViewModel>
    {
        public override NavigationStates NavigationState => NavigationStates.Editing;

        /// <summary>
        /// Built on first read, then the same page object is returned on every later read.
        /// </summary>
        public static ResetPasswordPage Instance => _instance ?? (_instance = new ResetPasswordPage());
        private static ResetPasswordPage _instance;

        /// <summary>
        /// Private, so the page is obtained only through Instance.
        /// </summary>
        private ResetPasswordPage()
        {
            InitializeComponent();
        }
    }
}
