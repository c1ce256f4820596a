/*
 * Root of the Xamarin.Forms app: the constructor builds the Autofac container from the injected
 * bootstrap, resolves the configuration, analytics, notification and cache services, and shows a
 * splash page. On start it launches App Center and, if enabled, reports a crash from the last
 * session; on resume it syncs the cache. App links can replace the main page. Notification events
 * become alerts on the main thread, then the notification service is told the alert closed.
 */
using System;
using Autofac;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Repository;
using Ralrevel.Shared.Core.DI;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Notifications.Enums;
using Ralrevel.Shared.Services.Shared;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Account;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared
{
    public partial class App : Application
    {
        /// <summary>
        /// Static backing field, created lazily on first read of Repository and then shared by
        /// every App instance.
        /// </summary>
        private static ICacheRepository _repository;
        private readonly IConfigurationService _configuration;
        private readonly INotificationService _notificationService;
        private readonly ICacheStrategy _cacheStrategy;
        private readonly IAnalyticsService _analyticsService;

        public static IContainer Container { get; set; }
        public static ICacheRepository Repository => _repository ?? (_repository = new CacheRepository());

        public App(IBootstrap di)
        {
            // Must run first, because every later Resolve call and any code reading the static
            // Container depends on it.
            Container = di.CreateContainer();
            _configuration = Container.Resolve<IConfigurationService>();
            _analyticsService = Container.Resolve<IAnalyticsService>();
            
            InitializeComponent();

            _notificationService = Container.Resolve<INotificationService>();
            // Removing before adding keeps this instance's handler attached only once.
            _notificationService.MessageReceived -= OnNotificationMessageReceived;
            _notificationService.MessageReceived += OnNotificationMessageReceived;

            _cacheStrategy = Container.Resolve<ICacheStrategy>();
            VersionTracking.Track();

            MainPage = new SplashScreenPage();
        }

        protected override async void OnStart()
        {
            AppCenter.Start($"ios={_configuration.AppCenter_iOSKey};" +
                  $"android={_configuration.AppCenter_AndroidKey}",
                  typeof(Analytics), typeof(Crashes));

            // The crash check runs only when configuration enables it, and shows the last crash's
            // exception message on the current page.
            if (_configuration.EnableCrashReporting)
            {
                if (await Crashes.HasCrashedInLastSessionAsync())
                {
                    var crashReport = await Crashes.GetLastSessionCrashReportAsync();
                    await MainPage.DisplayAlert("Application Crash Report",
                        crashReport.Exception.Message, "OK");
                }
            }

            await _analyticsService.Initialize();
        }

        protected override void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            await _cacheStrategy.Sync();
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // Routing uses only the path; for example, "/set-password?passwordToken=abc" opens
            // CreatePasswordPage("abc"). An unlisted path leaves MainPage unchanged.
            switch (uri.AbsolutePath)
            {
                case "/set-password":
                    var queryParams = System.Web.HttpUtility.ParseQueryString(uri.Query);
                    // Get returns null when the query has no passwordToken.
                    var passwordToken = queryParams.Get("passwordToken");
                    MainPage = new CreatePasswordPage(passwordToken);
                    break;
                case "/lwc/mobile/share":
                case "/schedule":
                case "/livestream":
                    // The splash page receives the path, so it knows which link opened the app.
                    MainPage = new SplashScreenPage(uri.AbsolutePath);
                    break;
            }

            base.OnAppLinkRequestReceived(uri);
        }

        private void OnNotificationMessageReceived(object sender, NotificationMessageArgs e)
        {
            // The event may come from another thread, so the alert is moved to the main thread
            // where UI work must happen.
            Device.BeginInvokeOnMainThread(async () =>
            {
                switch (e.Message.MessageType)
                {
                    case NotificationMessageType.Information:
                    case NotificationMessageType.Warning:
                    case NotificationMessageType.Error:
                        await MainPage.DisplayAlert(e.Message.Title, e.Message.Message, "OK");
                        break;
                    case NotificationMessageType.Confirmation:
                        var result = await MainPage.DisplayAlert(e.Message.Title, e.Message.Message,
                            e.Message.Accept, e.Message.Cancel);
                        // The accept button yields true, which maps to Ok; any other choice maps
                        // to Cancel. A missing callback is skipped.
                        e.Message.MessageCallback?.OnMessageResult(result ? MessageResultEnum.Ok : MessageResultEnum.Cancel);
                        break;
                    default:
                        // Throwing here ends the lambda, so NotificationClosed and the close check
                        // below are skipped.
                        throw new ArgumentOutOfRangeException();
                }

                // Runs only after the alert has been dismissed.
                _notificationService.NotificationClosed();
                if (e.Message.CloseApp)
                {
                    Container.Resolve<IApplicationService>().CloseApplication();
                }
            });
        }
    }
}
