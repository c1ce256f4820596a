/*
 * Compile-time settings for error, analytics and crash tracking, CRM request fields, the content
 * endpoint, deep links, Facebook login and App Center keys.
 */
namespace Ralrevel.Shared.Helpers
{
  /// <summary>
  /// Being const, these values are copied into the code that reads them when that code compiles, so
  /// a change needs it rebuilt; internal keeps them inside this assembly.
  /// </summary>
  internal static class Secrets
  {
    internal const bool EnableErrorTracking = true;
    internal const bool EnableAnalyticsTracking = true;
    internal const string AnalyticsEnvironment = "production";
    internal const string CrmApi_CurrencyIso = "USD";
    internal const bool EnableCrashReporting = true;
    internal const string CrmApi_Id = @"MobileApp";

    internal const string App_Label = "Ralrevel";
    internal const string SitecoreEndpoint = @"https://www.congregation.example";
    internal const string DeepLinkUrl = "www.congregation.example";

    internal const string CrmApi_Key = @"<CRM_API_KEY>";
    internal const string CrmApi_BaseUrl = @"https://crmapi.congregation.example/api";
    internal const string Subscription_ListName = @"thisweek";
    internal const string CrmApi_SourceCode = @"1900LI";
    internal const string CrmApi_Country = @"USA";
    internal const string CrmApi_SiteCode = @"LCH";
    internal const string CrmApi_Environment = @"Ralrevel Mobile App";

    /// <summary>
    /// Permissions are held as one comma-separated string, while IConfigurationService exposes them
    /// as an array.
    /// </summary>
    internal const string FacebookPermissions = "public_profile,email";

    internal const string AppCenter_AndroidKey = @"<APPCENTER_ANDROID_KEY>";
    internal const string AppCenter_iOSKey = @"<APPCENTER_IOS_KEY>";
  }
}
