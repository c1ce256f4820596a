/*
 * Exposes one lazily created create-account page, typed on CreateAccountViewModel, with its XAML
 * compiled ahead of time.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAccountPage : BaseContentPage<CreateAccountViewModel>
    {
        private static CreateAccountPage _instance;

        /// <summary>
        /// Created on first access and reused afterwards, so all callers share one page and its
        /// state.
        /// </summary>
        public static CreateAccountPage Instance => _instance ?? (_instance = new CreateAccountPage());

        /// <summary>
        /// Private, so Instance is the only way to get the page.
        /// </summary>
        private CreateAccountPage()
        {
            InitializeComponent();
        }
    }
}
