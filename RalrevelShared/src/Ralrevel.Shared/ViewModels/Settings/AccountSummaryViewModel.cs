/*
 * Drives the account settings page. It shows the signed-in user's name and email and the
 * newsletter checkbox, and offers commands to edit the account, reset the password, open links and
 * sign out. Initialization fills the page model from the current user and, when online, looks up
 * the configured newsletter list among the user's subscriptions. The NewsletterInitialized flag
 * stops repeat lookups until a logout event clears it. A checkbox tap reaches OnMessageResult
 * either directly or through a confirmation dialog that calls back into it, and the local flag is
 * reverted when the subscription call fails.
 */
#region using


using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Views.Settings;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Services;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Notifications.Enums;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Views.Account;
using Xamarin.Forms;
using Ralrevel.Shared.Extensions;
using System;

#endregion

namespace Ralrevel.Shared.ViewModels.Settings
{
	/// <summary>
	/// The View Model for the Account Information
	/// </summary>
	public class AccountSummaryViewModel : BaseViewModel<SettingsPageCacheModel>, IMessageCallback
	{
		#region Fields

		private readonly IUserService _userService;
		private readonly INotificationService _notificationService;
		private readonly IConfigurationService _configurationService;
		private readonly IApplicationState _applicationState;
		private readonly ISubscriptionService _subscriptionService;
		private readonly IAnalyticsService _analyticsService;

		private bool _isSubscribed;
		private string _newsletterListName;
		private string _newsletterDescription;
		/// <summary>
		/// This flag is true only after a matching subscription has been found, and it is reset on
		/// logout so the next user's subscriptions are fetched.
		/// </summary>
		private bool _newsletterInitialized;

		private AccountSummaryPageModel _model;

		public ICommand RedirectCommand => new Command<string>(OpenBrowser);

		#endregion

		#region Constructor

		public AccountSummaryViewModel(IUserService userService, INotificationService notificationService,
			IConfigurationService configService, IApplicationState appState, ISubscriptionService subscriptionService, IAnalyticsService analyticsService)
		{
			_userService = userService;
			_notificationService = notificationService;
			_configurationService = configService;
			_applicationState = appState;
			_subscriptionService = subscriptionService;
			_analyticsService = analyticsService;
		}

		#endregion

		#region Base View Overrides

		/// <summary>
		/// Subscribes to logout so the newsletter fields are reset. DeregisterEvents removes the
		/// same handler, and the two must stay paired so the handler is not attached twice.
		/// </summary>
		public override void RegisterEvents()
		{
			_userService.LogoutEvent += OnLogoutEvent;
		}

		public override void DeregisterEvents()
		{
			_userService.LogoutEvent -= OnLogoutEvent;
		}

		private void OnLogoutEvent(object sender, LogoutEventArgs args)
		{
			NewsletterInitialized = false;
			IsSubscribed = false;
		}


		/// <summary>
		/// Gets the edit account command.
		/// </summary>
		/// <value>The edit account command.</value>
		public ICommand EditAccountCommand => new Command(async () => await EditAccount());
		/// <summary>
		/// Gets the sign out command.
		/// </summary>
		/// <value>The sign out command.</value>
		public ICommand SignoutCommand => new Command(async () => await NavigateToLanding());
		/// <summary>
		/// Gets the check changed command.
		/// </summary>
		/// <value>The check changed command.</value>
		public ICommand CheckChangedCommand => new Command(OnCheckChanged);
		/// <summary>
		/// Gets the reset password command.
		/// </summary>
		/// <value>The reset password command.</value>
		public ICommand ResetPasswordCommand => new Command(async () => await ResetPassword());

		/// <summary>
		/// The flag's value before the tap decides the path. Unsubscribing needs confirmation
		/// through a dialog whose answer reaches OnMessageResult, while subscribing calls
		/// OnMessageResult(Ok) directly. The command parameter is not used.
		/// </summary>
		private async void OnCheckChanged(object value)
		{
			if (IsSubscribed)
			{
				_notificationService.AddConfirmationNotification("Unsubscribe?", "Are you sure you want to unsubscribe? If so, we are sorry to see you go.", this, "Yes", "No");
				return;
			}

			_notificationService.AddInformationNotification("Subscribed", $"You have successfully subscribed to the {NewsletterDescription} Newsletter!");

			OnMessageResult(MessageResultEnum.Ok);
		}

		/// <summary>
		/// Initializes the view model data.
		/// </summary>
		/// <returns>The view model data.</returns>
		/// <param name="navigationData">Navigation data.</param>
		public override async Task InitializeViewModelData(object navigationData)
		{
			// The busy indicator is shown only when the navigation state is Profile, but it is
			// always cleared at the end of this method.
			if (ApplicationState.NavigationState == NavigationStates.Profile)
			{
				IsBusy = true;
			}

			// When the user is not authenticated, nothing is loaded and Model keeps its previous
			// value.
			if (await _userService.IsAuthenticated())
			{
				Model = new AccountSummaryPageModel(CacheModel);

				RalrevelUser user = _userService.CurrentUser;

				Model.FullName = $"{user.FirstName} {user.LastName}";
				Model.Email = user.Email;
				// FullName and Email are set on the model after it is assigned, and then a change
				// for Model is raised explicitly.
				OnPropertyChanged(nameof(Model));

				// The list name comes from configuration and is the key that subscriptions are
				// matched against.
				NewsLetterListName = _configurationService.NewsletterListName;

				if (_applicationState.ConnectivityState != ConnectivityStates.Offline)
				{
					await InitializeSubscriptions();
				}
				else
				{
					_notificationService.AddWarningNotification("Offline", "You are currently offline. Please try again later.");
				}
			}

			IsBusy = false;
		}

		/// <summary>
		/// The lookup runs only until a match has been found. If the user has no subscription with
		/// the configured list name, the flag stays false and the next initialization queries
		/// again.
		/// </summary>
		private async Task InitializeSubscriptions()
		{
			if (!NewsletterInitialized)
			{
				IEnumerable<UserSubscription> userSubscription = await _subscriptionService.GetSubscriptions();

				// Names are compared lower-cased, so "Weekly" matches "weekly", and the first
				// match wins.
				UserSubscription subscription = userSubscription.FirstOrDefault(x => x.ListName.ToLower() == NewsLetterListName.ToLower());

				if (subscription != null)
				{
					NewsletterDescription = subscription.ListTitle;
					IsSubscribed = subscription.IsSubscribed;
					NewsletterInitialized = true;
				}
			}
		}

		private async Task ResetPassword()
		{
			if (_applicationState.ConnectivityState == ConnectivityStates.Offline)
			{
				_notificationService.AddWarningNotification("Offline", "You are currently offline. Please try again later.");
			}
			else
			{
				await Navigation.NavigateToPageAsync(ResetPasswordPage.Instance);
			}
		}

		/// <summary>
		/// Logout is awaited before navigating, and the navigation state is cleared only after the
		/// landing page has been set.
		/// </summary>
		private async Task NavigateToLanding()
		{
			await _userService.Logout();
			Navigation.MoveToPage(LandingPage.Instance);
			ApplicationState.ClearNavigationState();
		}

		/// <summary>
		/// Editing the account and resetting the password both push a page with
		/// NavigateToPageAsync, unlike sign-out, which replaces the page with MoveToPage. Both are
		/// blocked while offline.
		/// </summary>
		private async Task EditAccount()
		{
			if (_applicationState.ConnectivityState == ConnectivityStates.Offline)
			{
				_notificationService.AddWarningNotification("Offline", "You are currently offline. Please try again later.");
			}
			else
			{
				await Navigation.NavigateToPageAsync(AccountEditPage.Instance);
			}
		}

		#endregion

		#region Properties


		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public override string Title => "Settings";

		/// <summary>
		/// Gets or sets a value indicating whether this instance is subscribed.
		/// </summary>
		/// <value><c>true</c> if this instance is subscribed; otherwise, <c>false</c>.</value>
		public bool IsSubscribed
		{
			get => _isSubscribed;
			// Every change also raises IsSubscribedSource, so the checkbox image follows the
			// value.
			set
			{
				SetProperty(ref _isSubscribed, value);
				OnPropertyChanged(nameof(IsSubscribedSource));
			}
		}

		/// <summary>
		/// Maps the subscription flag to one of two checkbox image file names.
		/// </summary>
		public string IsSubscribedSource
		{
			get
			{
				if (IsSubscribed)
				{
					return "checkbox_selected.png";
				}
				return "checkbox_default.png";
			}
		}

		/// <summary>
		/// Gets or sets the new sletter list name.
		/// </summary>
		/// <value>The new sletter list name.</value>
		public string NewsLetterListName
		{
			get => _newsletterListName;
			set => SetProperty(ref _newsletterListName, value);
		}

		/// <summary>
		/// Gets or sets the newsletter description.
		/// </summary>
		/// <value>The newsletter description.</value>
		public string NewsletterDescription
		{
			get => _newsletterDescription;
			// NewsletterLabel embeds the description, so it is raised again whenever the
			// description changes.
			set { SetProperty(ref _newsletterDescription, value); OnPropertyChanged(nameof(NewsletterLabel)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the newsletter subscription has been initialized.
		/// </summary>
		/// <value><c>true</c> if the newsletter subscription has been initialized; otherwise, <c>false</c>.</value>
		public bool NewsletterInitialized
		{
			get => _newsletterInitialized;
			set => SetProperty(ref _newsletterInitialized, value);
		}

		public string NewsletterLabel => $"Sign me up for the {NewsletterDescription} email.";

		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		public AccountSummaryPageModel Model
		{
			get => _model;
			set => SetProperty(ref _model, value);
		}

		#endregion

		/// <summary>
		/// Any non-Cancel result flips IsSubscribed before the service call. For example, if the
		/// flag is true and the dialog returns Ok, it becomes false and
		/// SubscribeToNewsletter(false, list) runs; if that returns false, the flag flips back to
		/// true. A Cancel from the dialog, which is shown only while subscribed, leaves the flag
		/// true and makes no call.
		/// </summary>
		public async void OnMessageResult(MessageResultEnum result)
		{
			if (result != MessageResultEnum.Cancel)
			{
				IsSubscribed = !IsSubscribed;
			}

			bool isSuccess = false;

			if (IsSubscribed)
			{
				// A subscribe request is sent only for an Ok result. Any other non-Cancel result
				// leaves isSuccess false, so the flag is flipped back below.
				if (result == MessageResultEnum.Ok)
				{
					isSuccess = await _subscriptionService.SubscribeToNewsletter(IsSubscribed, NewsLetterListName);
				}
			}
			else
			{
				isSuccess = await _subscriptionService.SubscribeToNewsletter(IsSubscribed, NewsLetterListName);
			}

			//Something fails we should undo changes
			if (!isSuccess && result != MessageResultEnum.Cancel)
			{
				IsSubscribed = !IsSubscribed;
			}
		}

		/// <summary>
		/// Offline is checked first. A non-empty URL is logged, rewritten by the user service into
		/// a single sign-on redirect, and then opened; an empty URL is only reported to error
		/// tracking.
		/// </summary>
		private async void OpenBrowser(string url)
		{
			if (_applicationState.ConnectivityState == ConnectivityStates.Offline)
			{
				_notificationService.AddWarningNotification("Offline", "You are currently offline. Please try again later.");
			}
			else if (!string.IsNullOrEmpty(url))
			{
				_analyticsService.LinkClicked(Title, url);
				
				Device.OpenUri(new Uri(await _userService.RedirectUrlWithSso(typeof(AccountSummaryViewModel), url)));
			}
			else
			{
				_notificationService.AddErrorTracking(new ArgumentNullException(nameof(url), "Browser cannot open empty url"));
			}
		}
	}
}
