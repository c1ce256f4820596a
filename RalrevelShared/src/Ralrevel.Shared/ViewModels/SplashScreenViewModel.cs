/*
 * Chooses the app's first screen after loading and syncing the local cache. The cache is loaded
 * first; then its sync and a token refresh run together, and only after both finish is the cache's
 * validity checked. A valid cache may also start a live-stream timer from the watch data, then
 * sends authenticated users to the main page and everyone else to the landing page. An invalid
 * cache only posts an error and navigates nowhere.
 */
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Streaming.Interface;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Account;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralrevel.Shared.ViewModels
{
    /// <summary>
    /// Responsible for binding the Splash screen to Data and decide
    /// which screen should be shown when loaded
    /// </summary>
    public class SplashScreenViewModel : BaseViewModel<EmptyCacheModel>
    {
        private readonly ICacheStrategy _cacheStrategy;
        private readonly INotificationService _notificationService;
        private readonly IUserService _userService;
        private readonly IStreamingProcessor _streamingProcessor;
        /// <summary>
        /// Tasks awaited together in InitializeViewModelData.
        /// </summary>
        private readonly List<Task> ActionList;

        public SplashScreenViewModel(ICacheStrategy cacheStrategy, INotificationService notificationService,
            IUserService userService, IStreamingProcessor streamingProcessor)
        {
            _cacheStrategy = cacheStrategy;
            _notificationService = notificationService;
            _userService = userService;
            _streamingProcessor = streamingProcessor;
            ActionList = new List<Task>();
        }

        /// <summary>
        /// Options list for navigation when Splash screen loads. When data is load it will
        /// check which one of the option should be presented.
        /// </summary>
        public override async Task InitializeViewModelData(object navigationData)
        {
            // Awaited on its own so that loading completes before Sync and the token refresh
            // begin.
            await _cacheStrategy.Load();
            ActionList.Add(_cacheStrategy.Sync());
            ActionList.Add(RefreshToken());
            await Task.WhenAll(ActionList);
            if (_cacheStrategy.LocalCacheValid)
            {
                var cacheModel = _cacheStrategy.GetModel<WatchPageCacheModel>();
                // The timer is created only when both times parse. For example, an unparseable
                // EndTimeUtc skips the timer, but the navigation below still runs.
                if (DateTime.TryParse(cacheModel.StartTimeUtc, out var startDate) &&
                    DateTime.TryParse(cacheModel.EndTimeUtc, out var endDate))
                {
                    _streamingProcessor.CreateStreamingTimer(
                        new LiveStreamCacheModel
                        {
                            StartTime = startDate.UtcToCstTime(),
                            EndTime = endDate.UtcToCstTime(),
                            Url = cacheModel.ActiveLiveStream,
                            Description = cacheModel.ActiveWelcomeDescription,
                            Title = cacheModel.ActiveWelcomeTitle
                        });
                }

                if (await _userService.IsAuthenticated())
                {
                    // A non-null navigationData is converted to a string to open the main page on
                    // a given screen; null gives the default main page.
                    var mainPage = navigationData == null ? MainPage.Instance : MainPage.InstanceWithScreen(navigationData.ToString());
                    Navigation.MoveToPage(mainPage);
                }
                else
                {
                    Navigation.MoveToPage(LandingPage.Instance);
                }
            }
            else
            {
                _notificationService.AddErrorNotification("ERROR", "Data could not be synchronized at the moment, please try again later!",
                    new Core.Exceptions.InvalidCacheException());
            }
        }

        /// <summary>
        /// Wraps the refresh as a Task so it can join the WhenAll list.
        /// </summary>
        private async Task RefreshToken()
        {
            await _userService.RefreshToken();
        }
    }
}
