/*
 * Code-behind for a compiled XAML tab page bound to AccountSummaryViewModel, reporting Profile as
 * its navigation state.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Settings;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralrevel.Shared.Core.ApplicationState.States;

namespace Ralrevel.Shared.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSummaryPage : BaseTabPage<AccountSummaryViewModel>
    {
        /// <summary>
        /// Overrides the base tab page's navigation state so that this page reports Profile.
        /// </summary>
        public override NavigationStates NavigationState => NavigationStates.Profile;

        public AccountSummaryPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
