/*
 * Registers four app-link entries with Xamarin.Forms so that pages under the configured
 * SitecoreEndpoint are known to the platform's app-linking index. These are password setup, share,
 * livestream and schedule. RegisterLinks builds every entry first and only then registers them one
 * by one on Application.Current.AppLinks. Any exception is reported through the notification
 * service instead of being thrown.
 */
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Ralrevel.Shared.Services.AppLink
{
    public class ApplicationLinkingService : ILinkService
    {
        private readonly IConfigurationService _config;
        private readonly INotificationService _notificationService;

        public ApplicationLinkingService(
            IConfigurationService config,
            INotificationService notificationService)
        {
            _config = config;
            _notificationService = notificationService;
        }

        public void RegisterLinks()
        {
            try
            {
                // Each URI is SitecoreEndpoint plus a hard-coded path. The set-password and share
                // paths match the CreatePassword and ApplicationShare values of
                // ConfigurationService but are not read from it, so changing one side does not
                // change the other.
                var createPasswordEntry = new AppLinkEntry
                {
                    AppLinkUri = new System.Uri($"{_config.SitecoreEndpoint}/set-password"),
                    Thumbnail = ImageSource.FromFile("logo_icon.png"),
                    Description = "Create password page",
                    Title = "Create password",
                    IsLinkActive = false,
                };

                var shareEntry = new AppLinkEntry
                {
                    AppLinkUri = new System.Uri($"{_config.SitecoreEndpoint}/lwc/mobile/share"),
                    Thumbnail = ImageSource.FromFile("logo_icon.png"),
                    Description = "Watch video page",
                    Title = "Watch video",
                    IsLinkActive = false,
                };

                var livestreamEntry = new AppLinkEntry
                {
                    AppLinkUri = new System.Uri($"{_config.SitecoreEndpoint}/livestream"),
                    Description = "Watch video page",
                    Title = "Watch video",
                    IsLinkActive = false,
                };

                var scheduleEntry = new AppLinkEntry
                {
                    AppLinkUri = new System.Uri($"{_config.SitecoreEndpoint}/schedule"),
                    Description = "Schedule page",
                    Title = "Speaker schedule",
                    IsLinkActive = false,
                };

                // All four Uri objects are built before this point, so a malformed endpoint throws
                // UriFormatException and no link is registered. A failure in a later RegisterLink
                // call leaves the earlier links registered.
                Application.Current.AppLinks.RegisterLink(createPasswordEntry);
                Application.Current.AppLinks.RegisterLink(shareEntry);
                Application.Current.AppLinks.RegisterLink(livestreamEntry);
                Application.Current.AppLinks.RegisterLink(scheduleEntry);
            }
            catch (System.Exception ex)
            {
                // The exception is swallowed here, so callers cannot tell whether registration
                // worked. The Service and Method tags identify the source in error tracking.
                _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
                {
                    {"Service", "ApplicationLinkingService"},
                    {"Method", "RegisterLinks"}
                });
            }
        }
    }
}
