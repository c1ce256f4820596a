/*
 * Drives the page where a user sets a password with a token received through navigation.
 * Initialization stores the navigation data as the token in a fresh page model. The create command
 * validates the model and sends the password and token to email authentication, with this view
 * model as the callback. The success callback moves to the main page, the error callback shows a
 * notification, and cancellation does nothing.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;
using System;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Exceptions;

namespace Ralrevel.Shared.ViewModels.Account
{
	 /// <summary>
    /// The View Model for the Create Password 
    /// </summary>
	public class CreatePasswordViewModel : BaseViewModel<EmptyCacheModel>, IAuthenticationCallback
    {
		#region Fields
		private readonly IEmailAuthentication _emailAuthentication;
		private readonly INotificationService _notificationService;
		private CreatePasswordPageModel _model;
        #endregion
		#region Base View Overrides

		/// <summary>
		/// Gets the sign in command.
		/// </summary>
		/// <value>The sign in command.</value>
		public ICommand SignInCommand => new Command(NavigateSignIn);
		/// <summary>
		/// Gets the create password command.
		/// </summary>
		/// <value>The create password command.</value>
		public ICommand CreatePasswordCommand => new Command(async () => await CreatePassword());

		#endregion
		#region Constructor

		public CreatePasswordViewModel(IEmailAuthentication emailAuthentication, INotificationService notificationService)
		{
			_emailAuthentication = emailAuthentication;
			_notificationService = notificationService;
		}

		#endregion

		public override async Task InitializeViewModelData(object navigationData)
		{
			// This awaits an already completed task only so the override can remain async; nothing
			// is loaded here.
			await Task.FromResult(0);
			// navigationData must not be null, because its string form becomes the token sent with
			// the new password.
			Model = new CreatePasswordPageModel()  { Token = navigationData.ToString() };
		}

		private async Task CreatePassword()
		{
			// IsBusy is set even when validation fails, and it is cleared only after the awaited
			// call returns.
			IsBusy = true;
			if (Model.Validate())
			{
				// The result is not returned here; it arrives through OnLoginSuccess or
				// OnLoginError on this instance.
				await _emailAuthentication.CreatePassword(this, new CreatePasswordModel(Model.Password.Value, Model.Token));
			}
			IsBusy = false;
		}

		private void NavigateSignIn()
		{
			Navigation.MoveToPage(LoginPage.Instance);
		}

		#region Bindable Properties

		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		public CreatePasswordPageModel Model
		{
			get => _model;
			set => SetProperty(ref _model, value);
		}

		#endregion
		#region API Overrides

		/// <summary>
		/// Success goes straight into the app's main page, not back to the login page.
		/// </summary>
		public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
		{
			Navigation.MoveToPage(MainPage.Instance);
		}

		public void OnLoginError(AuthenticationException exception, AuthenticationType type)
		{
			_notificationService.AddErrorNotification("Create Password Failed!", exception.Message, exception);
		}

		public void OnLoginCanceled(AuthenticationType type)
		{
		}
		#endregion
	}
}
