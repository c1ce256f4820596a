/*
 * Drives the sign-up page. It builds a page model from the cached settings, validates the entered
 * first name, last name and username, and passes them to email authentication with itself as the
 * callback. The authentication service reports back through OnLoginSuccess, OnLoginError or
 * OnLoginCanceled. Success moves to the email confirmation page, and failure raises an error
 * notification. Links tapped on the page are logged to analytics and opened in the device browser.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Exceptions;

namespace Ralrevel.Shared.ViewModels.Account
{
	/// <summary>
	/// The View Model for the Create Account 
	/// </summary>
	public class CreateAccountViewModel : BaseViewModel<SettingsPageCacheModel>, IAuthenticationCallback
	{
		/// <summary>
		/// The command parameter is the URL to open, and a new Command is created each time the
		/// property is read.
		/// </summary>
		public ICommand RedirectCommand => new Command<string>(OpenBrowser);

		#region Fields
		private CreateAccountPageModel _model;
		private readonly IEmailAuthentication _emailAuthentication;
		private readonly IAnalyticsService _analyticsService;
		private readonly INotificationService _notificationService;
		#endregion

		#region Constructor

		public CreateAccountViewModel(INotificationService notificationService, IEmailAuthentication emailAuthentication, IAnalyticsService analyticsService)
		{
			_notificationService = notificationService;
			_emailAuthentication = emailAuthentication;
			_analyticsService = analyticsService;
		}

		#endregion

		#region Base View Overrides

		/// <summary>
		/// Gets the sign up command.
		/// </summary>
		/// <value>The sign up command.</value>
		public ICommand SignUpCommand => new Command(async () => await ValidateSignUp());
		/// <summary>
		/// Gets the sign in command.
		/// </summary>
		/// <value>The sign in command.</value>
		public ICommand SignInCommand => new Command(SignIn);

		private void SignIn()
		{
			Navigation.MoveToPage(LandingPage.Instance);
		}

		private void OpenBrowser(string url)
		{
			// A null or empty URL is not opened; it is reported through error tracking as an
			// ArgumentNullException rather than thrown.
			if (!string.IsNullOrEmpty(url))
			{
				_analyticsService.LinkClicked(Title, url);
				Device.OpenUri(new Uri(url));
			}
			else
			{
				_notificationService.AddErrorTracking(new ArgumentNullException(nameof(url), "Browser cannot open empty url"));
			}
		}

		/// <summary>
		/// Validates the sign up.
		/// </summary>
		/// <returns>The sign up.</returns>
		private async Task ValidateSignUp()
		{
			// IsBusy spans validation and the registration call, so when Validate fails nothing is
			// sent and the flag is cleared straight away.
			IsBusy = true;
			if (Model.Validate())
			{
				// Because this view model is passed as the callback, the outcome arrives later
				// through OnLoginSuccess or OnLoginError rather than as a return value.
				await _emailAuthentication.RegisterAccount(this, new RegistrationModel(Model.FirstName.Value, Model.LastName.Value, Model.Username.Value));
			}
			IsBusy = false;
		}

		public override async Task InitializeViewModelData(object navigationData)
		{
			IsBusy = true;

			// The base initialization runs first, and the page model is then built from
			// CacheModel, so Model stays null until this method completes.
			await base.InitializeViewModelData(navigationData);

			Model = new CreateAccountPageModel(CacheModel);

			IsBusy = false;
		}
		#endregion

		#region Bindable Properties

		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		public CreateAccountPageModel Model
		{
			get => _model;
			set => SetProperty(ref _model, value);
		}

		#endregion
		#region API Overrides


		/// <summary>
		/// A successful registration ends on the confirmation page rather than signing the user in.
		/// </summary>
		public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
		{
			Navigation.MoveToPage(ConfirmYourEmailPage.Instance);
		}

		public void OnLoginError(AuthenticationException exception, AuthenticationType type)
		{
			_notificationService.AddErrorNotification("Sign Up Failed!", exception.Message, exception);
		}

		/// <summary>
		/// Cancellation is ignored, so the user stays on the sign-up page.
		/// </summary>
		public void OnLoginCanceled(AuthenticationType type)
		{
		}

		#endregion
	}
}
