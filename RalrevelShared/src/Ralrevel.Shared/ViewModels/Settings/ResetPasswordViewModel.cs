/*
 * Drives the password change form in account settings. Its Save and Cancel come from a shared
 * IFormControls object whose events carry an edit mode, and both handlers act only for the
 * ResetPassword mode. Save validates the current and new passwords and passes them to the user
 * service with this view model as the authentication callback; on success, a confirmation is shown
 * and the page is popped. Cancel asks for confirmation, and any non-Cancel answer pops the page
 * without animation.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Notifications.Enums;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Settings
{
	public class ResetPasswordViewModel : BaseViewModel<EmptyCacheModel>, IAuthenticationCallback, IMessageCallback
	{
		private readonly IFormControls _formControls;
		private readonly INotificationService _notificationService;
		private readonly IUserService _userService;

		private ResetPasswordPageModel _model;

		public ResetPasswordViewModel(IUserService userService, INotificationService notificationService, IFormControls formControls)
		{
			_userService = userService;
			_notificationService = notificationService;
			_formControls = formControls;
		}

		/// <summary>
		/// Handlers are attached to the shared form controls here and removed in DeregisterEvents;
		/// without the removal, this view model would keep reacting to later saves and cancels.
		/// </summary>
		public override void RegisterEvents()
		{
			_formControls.SaveClicked += OnSaveClicked;
			_formControls.CancelClicked += OnCancelClicked;
		}

		public override void DeregisterEvents()
		{
			_formControls.SaveClicked -= OnSaveClicked;
			_formControls.CancelClicked -= OnCancelClicked;
		}

		#region Properties

		/// <summary>
		/// Gets the forgot password command.
		/// </summary>
		/// <value>The forgot password command.</value>
		public ICommand ForgotPasswordCommand => new Command(NavigateToForgotPassword);

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public override string Title => "Edit Account";

		#endregion

		#region API Overrides

		/// <summary>
		/// This is async void because the callback returns void, and the notification is queued
		/// before the page is popped without animation.
		/// </summary>
		public async void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
		{
			_notificationService.AddInformationNotification("Account Saved", "Your Account has been successfully updated");
			await Navigation.PopAsync(false);
		}

		public void OnLoginError(AuthenticationException exception, AuthenticationType type)
		{
			_notificationService.AddErrorNotification("Error", exception.Message, exception);
		}

		public void OnLoginCanceled(AuthenticationType type)
		{
		}

		public async void OnMessageResult(MessageResultEnum result)
		{
			// Any non-Cancel answer discards the edits by leaving the page, while Cancel keeps the
			// user on the form.
			if (result != MessageResultEnum.Cancel)
				await Navigation.PopAsync(false);
		}

		/// <summary>
		/// Initializes the view model data.
		/// </summary>
		/// <returns>The view model data.</returns>
		/// <param name="navigationData">Navigation data.</param>
		public override async Task InitializeViewModelData(object navigationData)
		{
			await Task.FromResult(0);
			// Each initialization replaces the model with a new instance, so no earlier input
			// carries over.
			Model = new ResetPasswordPageModel();
		}

		public void OnSaveClicked(object sender, FormControlEventArgs eventArgs)
		{
			// Other edit modes share the same form controls, so their events are ignored here.
			if (!eventArgs.Mode.Equals(EditModeEnum.ResetPassword))
			{
				return;
			}

			if (Model.Validate())
			{
				// The call is not awaited, and its outcome arrives through OnLoginSuccess or
				// OnLoginError. The new password is passed before the current one.
				_userService.ResetPasswordAsync(this, new ResetPasswordModel(Model.NewPassword.Value, Model.CurrentPassword.Value, false));
			}
		}

		public void OnCancelClicked(object sender, FormControlEventArgs eventArgs)
		{
			if (!eventArgs.Mode.Equals(EditModeEnum.ResetPassword))
			{
				return;
			}

			_notificationService.AddConfirmationNotification("Discard Unsaved Changes?",
				"Are you sure you want to cancel edits to your account?", this, "OK", "Cancel");
		}

		#endregion

		private void NavigateToForgotPassword()
		{
			// Forgot password replaces the current page with MoveToPage instead of pushing onto
			// the navigation stack.
			Navigation.MoveToPage(ForgotPasswordPage.Instance);
		}

		#region Bindable Properties

		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		public ResetPasswordPageModel Model
		{
			get => _model;
			set => SetProperty(ref _model, value);
		}

		#endregion
	}
}
