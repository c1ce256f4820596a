/*
 * Drives the login page. It holds a LoginPageModel, validates it when sign-in is invoked, and
 * hands the credentials to the email authenticator from the factory, passing itself as the
 * callback. The outcome returns through OnLoginSuccess, OnLoginError or OnLoginCanceled. IsBusy is
 * set before login and cleared in the success and error paths. InitializeViewModelData must run
 * before sign-in, since VerifySignin reads Model without a null check. The other two commands
 * navigate to the sign-up and forgot-password pages.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Ralrevel.Shared.ViewModels.Account
{
    /// <summary>
    /// Login View Model
    /// </summary>
    public class LoginViewModel : BaseViewModel<EmptyCacheModel>, IAuthenticationCallback
    {
        private readonly INotificationService _notificationService;
        private readonly IAuthenticationFactory _authenticationFactory;
        private readonly IUserService _userService;

        private LoginPageModel _model;

        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand SigninCommand => new Command(VerifySignin);

        public ICommand SignUpCommand => new Command(NavigateToSignUp);

        public ICommand ForgotPasswordCommand => new Command(NavigateToForgotPassword);

        public LoginViewModel(INotificationService notificationService,
            IAuthenticationFactory authenticationFactory,
            IUserService userService)
        {
            _notificationService = notificationService;
            _authenticationFactory = authenticationFactory;
            _userService = userService;
        }

        public override async Task InitializeViewModelData(object navigationData)
        {
            // Awaiting an already completed task lets the method stay async without doing any
            // asynchronous work.
            await Task.FromResult(0);

            Model = new LoginPageModel();
        }

        private void NavigateToSignUp()
        {
            Navigation.MoveToPage(CreateAccountPage.Instance);
        }

        private void NavigateToForgotPassword()
        {
            Navigation.MoveToPage(ForgotPasswordPage.Instance);
        }

        private void VerifySignin()
        {
            // Invalid input stops here, before IsBusy is set, so the busy indicator never shows.
            if (!Model.Validate())
            {
                return;
            }

            IsBusy = true;

            // Any return value from Login is discarded, and the result arrives later through this
            // instance's callback methods.
            _authenticationFactory.Get(AuthenticationType.Email).Login(this, new LoginModel(Model.Username.Value, Model.Password.Value, Model.RememberMe));
        }

        public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
        {
            // The page instance is fetched on a worker thread. Navigation and the IsBusy reset are
            // then posted to the UI thread through BeginInvokeOnMainThread.
            Task.Run(() =>
            {
                var page = MainPage.Instance;
                page.IsVisible = true;

                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.MoveToPage(page);
                    IsBusy = false;
                });
            });
        }

        public void OnLoginError(AuthenticationException exception, AuthenticationType type)
        {
            IsBusy = false;

            // A no-connection failure shows a warning with only the message and does not pass the
            // exception object on.
            if (exception.ExceptionType == AuthenticationExceptionType.NoConnection)
            {
                _notificationService.AddWarningNotification("Offline", exception.Message);

                return;
            }

            _notificationService.AddErrorNotification("Login Failed!", exception.Message, exception);
        }

        /// <summary>
        /// Cancellation does nothing, so IsBusy keeps whatever value it had.
        /// </summary>
        public void OnLoginCanceled(AuthenticationType type)
        {
        }

        public LoginPageModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }
    }
}
