/*
 * Sends screen-view and link-click events to App Center Analytics, tagging each with the
 * configured environment name. Initialize switches the SDK on or off from the same configuration
 * flag that each tracking method checks first. Disabled tracking therefore sends nothing, even if
 * Initialize was never called.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Ralrevel.Shared.Services.Config;

namespace Ralrevel.Shared.Services.Tracking
{
    public class AnalyticsService : IAnalyticsService
    {
        private readonly IConfigurationService _config;

        public AnalyticsService(IConfigurationService config)
        {
            _config = config;
        }

        public Task Initialize()
        {
            // Returns the SDK's task so that callers can await the switch.
            return Analytics.SetEnabledAsync(_config.EnableAnalyticsTracking);
        }

        public void ScreenViewed(string screenName)
        {
            if (!_config.EnableAnalyticsTracking)
            {
                return;
            }

            Analytics.TrackEvent("Screen Viewed", new Dictionary<string, string>
            {
                { "Screen", screenName },
                { "Environment", _config.AnalyticsEnvironment }
            });
        }

        public void LinkClicked(string screenName, string url)
        {
            if (!_config.EnableAnalyticsTracking)
            {
                return;
            }

            Analytics.TrackEvent("Link Clicked", new Dictionary<string, string>
            {
                { "Screen", screenName },
                { "Url", url },
                { "Environment", _config.AnalyticsEnvironment }
            });
        }
    }
}
