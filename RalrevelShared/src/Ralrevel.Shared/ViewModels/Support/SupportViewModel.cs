/*
 * Shows the support page from cached data and opens the donation link in the system browser. The
 * link click is first recorded with analytics. When the user service supplies SSO credentials, the
 * link is rewritten to go through the configured endpoint with the credentials' SSO path.
 * Otherwise the failure is tracked and the plain donation URL is opened instead.
 */
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Support;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Services.User;

using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Ralrevel.Shared.Models.Authentication;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Support
{
    public class SupportViewModel : BaseViewModel<SupportPageCacheModel>
    {
        private readonly IUserService _userService;
        private readonly IConfigurationService _configService;
        private readonly INotificationService _notificationService;
        private readonly IAnalyticsService _analyticsService;

        private SupportPageModel _model;

        #region Commands
        public ICommand OpenDonationsCommand => new Command(async () => await OpenDonations());
        #endregion
        #region Lifecycle
        public SupportViewModel(IUserService userService, IConfigurationService configService, 
            INotificationService notificationService, IAnalyticsService analyticsService)
        {
            _userService = userService;
            _configService = configService;
            _notificationService = notificationService;
            _analyticsService = analyticsService;
        }
        #endregion

        #region Implementation

        public override async Task InitializeViewModelData(object navigationData)
        {
            await Task.FromResult(0);

            Model = new SupportPageModel(CacheModel);
            // Raised so that bindings read Title again once the model has been set.
            OnPropertyChanged(nameof(Title));
        }

        private async Task OpenDonations()
        {
            // Fallback target, used when SSO credentials cannot be obtained.
            var redirectUrl = Model.DonationUrl;

            //Fire Event
            _analyticsService.LinkClicked(Title, Model.DonationUrl);

            var credentials = await _userService.GetSsoCredentials();
            if (credentials.IsSuccess)
            {
                //Generate Redirect Link with endpoint
                redirectUrl = $"{_configService.SitecoreEndpoint}{credentials.GetSsoEndpoint(Model.DonationUrl)}";
            }
            else
            {
                _notificationService.AddErrorTracking(credentials?.Exception,
                    new Dictionary<string, string>
                    {
                        {"Method", nameof(OpenDonations)}
                    });
            }

            // Reached on both branches, so the browser opens even when SSO fails.
            await Browser.OpenAsync(redirectUrl);
        }

        #endregion
        #region Properties

        public SupportPageModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        public override string Title => "Support Ralrevel";

        #endregion
    }
}
