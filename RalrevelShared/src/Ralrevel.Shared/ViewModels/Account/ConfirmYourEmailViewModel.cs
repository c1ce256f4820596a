/*
 * Backs the page shown after sign-up, whose one command replaces the current page with the login
 * page.
 */
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Views.Account;
using System.Windows.Input;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Account
{
    public class ConfirmYourEmailViewModel : BaseViewModel<EmptyCacheModel>
    {
		public ICommand SignInCommand => new Command(NavigateSignIn);

		private void NavigateSignIn()
		{
			Navigation.MoveToPage(LoginPage.Instance);
		}

	}
}
