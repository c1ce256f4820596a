/*
 * Supplies configuration values for the shared services. The Sitecore endpoint and CRM API base
 * URL come from environment variables with built-in fallbacks, and every other value is a
 * constant. All members are expression-bodied, so each read re-evaluates: the environment
 * variables are looked up on every access, and FacebookPermissions returns a new two-element array
 * each time.
 */
namespace Ralrevel.Shared.Services.Config
{
    public class ConfigurationService : IConfigurationService
    {
        public string SitecoreEndpoint => System.Environment.GetEnvironmentVariable("RALREVEL_SITECORE_ENDPOINT") ?? "https://www.portal.example";

        public string CrmApiBaseUrl => System.Environment.GetEnvironmentVariable("RALREVEL_CRM_API_BASE_URL") ?? "https://crm-api.portal.example/api";
        public string CrmApiId => "MobileApp";
        public string CrmApiCountry => "USA";
        public string CrmApiCurrencyIso => "USD";
        public string CrmApiKey => "YOUR_CRM_API_KEY";
        public string CrmApiEnvironment => "Ralrevel Mobile App";
        public string CrmApiSiteCode => "LCH";
        public string CrmApiSourceCode => "1900LI";

        public bool EnableCrashReporting => true;

        public string AppCenter_AndroidKey => "YOUR_APPCENTER_ANDROID_KEY";
        public string AppCenter_iOSKey => "YOUR_APPCENTER_IOS_KEY";

        public string[] FacebookPermissions => "public_profile,email".Split(',');

        public bool EnableAnalyticsTracking => true;

        public string AnalyticsEnvironment => "production";

        public bool EnableErrorTracking => true;
        /// <summary>
        /// These path fragments begin with a slash and are appended directly to SitecoreEndpoint,
        /// so an endpoint ending in a slash would produce a double slash.
        /// </summary>
        public string CreatePassword => "/set-password";

        public string ApplicationShare => "/lwc/mobile/share";

        public string NewsletterListName => "thisweek";
    }
}
