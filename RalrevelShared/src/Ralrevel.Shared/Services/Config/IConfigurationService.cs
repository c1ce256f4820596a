/*
 * Read-only configuration values for endpoints, App Center keys, Facebook permissions, tracking
 * switches and CRM request fields, with names that largely parallel the constants in Secrets.
 */
namespace Ralrevel.Shared.Services.Config
{
  public interface IConfigurationService
  {
    string SitecoreEndpoint { get; }
    string CrmApiBaseUrl { get; }
    string AppCenter_AndroidKey { get; }
    string AppCenter_iOSKey { get; }
    /// <summary>
    /// An array here, whereas Secrets stores the same permissions as one comma-separated string.
    /// </summary>
    string[] FacebookPermissions { get; }
    bool EnableAnalyticsTracking { get; }
    string AnalyticsEnvironment { get; }
    bool EnableErrorTracking { get; }
    /// <summary>
    /// CreatePassword and ApplicationShare have no counterpart among the Secrets constants.
    /// </summary>
    string CreatePassword { get; }
    string ApplicationShare { get; }

    string CrmApiId { get; }
    string CrmApiCountry { get; }
    string CrmApiCurrencyIso { get; }
    string CrmApiKey { get; }
    string CrmApiEnvironment { get; }
    string CrmApiSiteCode { get; }
    string CrmApiSourceCode { get; }
    bool EnableCrashReporting { get; }
    string NewsletterListName { get; }
  }
}
