/*
 * Drives the forgotten-password page. It holds a page model with an email field, validates it, and
 * asks email authentication to start a reset for that address. Results come back through the
 * IAuthenticationCallback methods: success moves to the email-sent page and failure raises an
 * error notification. The sign-in command returns to the landing page rather than the login page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Exceptions;

namespace Ralrevel.Shared.ViewModels.Account
{
	/// <summary>
    /// The View Model for the Forgot Password
    /// </summary>
	public class ForgotPasswordViewModel : BaseViewModel<SettingsPageCacheModel>, IAuthenticationCallback
    {
        private readonly IEmailAuthentication _emailAuthentication;

        private readonly INotificationService _notificationService;

        private ForgotPasswordPageModel _model;

        public ForgotPasswordViewModel(INotificationService notificationService, IEmailAuthentication emailAuthentication)
        {
            _notificationService = notificationService;
            _emailAuthentication = emailAuthentication;
        }

		/// <summary>
		/// Gets the sign in command.
		/// </summary>
		/// <value>The sign in command.</value>
		public ICommand SignInCommand => new Command(NavigateSignIn);
		/// <summary>
		/// Gets the reset password command.
		/// </summary>
		/// <value>The reset password command.</value>
		public ICommand ResetPasswordCommand => new Command(async () => await ResetPassword());

		#region API Overrides

		/// <summary>
		/// Here the success callback means the reset email was requested, not that anyone signed
		/// in.
		/// </summary>
		public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
        {
            Navigation.MoveToPage(EmailSentPage.Instance);
        }

        public void OnLoginError(AuthenticationException exception, AuthenticationType type)
        {
            _notificationService.AddErrorNotification("Reset password failed!", exception.Message, exception);
        }

        /// <summary>
        /// Cancellation is ignored, so the form stays as it was.
        /// </summary>
        public void OnLoginCanceled(AuthenticationType type)
        {
        }

		/// <summary>
		/// Initializes the view model data.
		/// </summary>
		/// <returns>The view model data.</returns>
		/// <param name="navigationData">Navigation data.</param>
		public override async Task InitializeViewModelData(object navigationData)
        {
            // The base initialization runs before a new page model replaces any earlier one, so
            // each visit starts from a fresh model.
            await base.InitializeViewModelData(navigationData);
            Model = new ForgotPasswordPageModel();
        }

        #endregion

        private async Task ResetPassword()
        {
            // Validation happens before IsBusy is set, so an invalid email never shows the busy
            // indicator.
            if (!Model.Validate())
            {
                return;
            }

            IsBusy = true;
            // Only the email value is sent, and this view model is passed as the callback that
            // receives the outcome.
            await _emailAuthentication.ForgottenPassword(this, Model.Email.Value);
            IsBusy = false;
        }

        private void NavigateSignIn()
        {
            Navigation.MoveToPage(LandingPage.Instance);
        }

        #region Bindable Properties

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public ForgotPasswordPageModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        #endregion
    }
}
