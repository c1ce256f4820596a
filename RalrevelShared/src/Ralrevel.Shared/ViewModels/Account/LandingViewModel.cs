/*
 * Drives the landing page, which offers email sign-in, Facebook sign-in and sign-up.
 * Initialization builds the page model from the cached landing data and registers app links.
 * Facebook sign-in asks the authentication factory for the Facebook provider and passes this view
 * model as the callback. On success, the Facebook token is exchanged through the user service's
 * CRM login before the main page is shown. Errors and cancellations are reported as notifications.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.AppLink;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Account
{

	public class LandingViewModel : BaseViewModel<LandingPageCacheModel>, IAuthenticationCallback
	{
		#region Fields

		private readonly IAuthenticationFactory _authenticationFactory;
		private readonly ILinkService _linkService;
		private readonly INotificationService _notificationService;
		private readonly IUserService _userService;

		private LandingPageModel _pageModel;

		#endregion

		/// <summary>
		/// Gets the sign in email command.
		/// </summary>
		/// <value>The sign in email command.</value>
		public ICommand SignInEmailCommand => new Command(NavigateToSignIn);
		/// <summary>
		/// Gets the sign in facebook command.
		/// </summary>
		/// <value>The sign in facebook command.</value>
		public ICommand SignInFacebookCommand => new Command(SignInFacebook);
		/// <summary>
		/// Gets the sign up command.
		/// </summary>
		/// <value>The sign up command.</value>
		public ICommand SignUpCommand => new Command(SignUp);


		#region Constructor

		public LandingViewModel(IAuthenticationFactory authenticationFactory, ILinkService linkService, INotificationService notificationService,
				IUserService userService)
		{
			_authenticationFactory = authenticationFactory;
			_linkService = linkService;
			_notificationService = notificationService;
			_userService = userService;
		}

		#endregion

		public override async Task InitializeViewModelData(object navigationData)
		{
			await Task.FromResult(0);
			PageModel = new LandingPageModel(CacheModel);
			// Links are registered on every initialization, not once per instance.
			_linkService.RegisterLinks();
		}

		#region Functions

		private void NavigateToSignIn()
		{
			Navigation.MoveToPage(LoginPage.Instance);
		}

		private void SignInFacebook()
		{
			// The outcome is not returned from Login; it arrives later through the callback
			// methods below.
			_authenticationFactory.Get(AuthenticationType.Facebook).Login(this);
		}

		private void SignUp()
		{
			Navigation.MoveToPage(CreateAccountPage.Instance);
		}

		#endregion

		#region Bindable Properties

		/// <summary>
		/// Gets or sets the page model.
		/// </summary>
		/// <value>The page model.</value>
		public LandingPageModel PageModel
		{
			get => _pageModel;
			set => SetProperty(ref _pageModel, value);
		}

		#endregion

		#region API Overrides

		/// <summary>
		/// This is declared async void because the callback interface returns void, so the caller
		/// does not wait for the CRM login to finish.
		/// </summary>
		public async void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
		{
			// Only Facebook logins need the extra CRM login; any other authentication type goes
			// straight to the main page.
			if (model.Type == AuthenticationType.Facebook)
			{
				IsBusy = true;

				LoginResponse response = await _userService.CrmLogin(CrmLoginModel.WithFacebook(model.FacebookToken));

				// When the CRM login fails, the user stays on the landing page. They see a generic
				// message, while the server's error text travels inside the exception attached to
				// the notification.
				if (!response.IsSuccess)
				{
					_notificationService.AddErrorNotification("Error", $"An internal server error has occured. Please try again.",
						new AuthenticationException(response.ErrorMessage));
					IsBusy = false;
					return;
				}

				IsBusy = false;
			}
			Navigation.MoveToPage(MainPage.Instance);
		}

		public void OnLoginError(AuthenticationException exception, AuthenticationType type)
		{
			// The full exception text, not just its message, is placed in the notification body.
			_notificationService.AddErrorNotification("Facebook Login Error", exception.ToString(), exception);
		}

		public void OnLoginCanceled(AuthenticationType type)
		{
			_notificationService.AddInformationNotification("Facebook Login Canceled", "You have canceled your Facebook login attempt.");
		}

		#endregion
	}
}
