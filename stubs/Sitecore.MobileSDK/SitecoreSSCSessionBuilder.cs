// Stand-in for Sitecore.MobileSDK: the fluent builder of an anonymous read-only SSC session.
using Sitecore.MobileSDK.API.Session;

namespace Sitecore.MobileSDK.API
{
    public class SitecoreSSCSessionBuilder
    {
        private readonly string _host;
        private string _database = "web";
        private string _language = "en";

        private SitecoreSSCSessionBuilder(string host)
        {
            _host = host;
        }

        public static SitecoreSSCSessionBuilder AnonymousSessionWithHost(string host) => new SitecoreSSCSessionBuilder(host);

        public SitecoreSSCSessionBuilder DefaultDatabase(string database)
        {
            _database = database;
            return this;
        }

        public SitecoreSSCSessionBuilder DefaultLanguage(string language)
        {
            _language = language;
            return this;
        }

        /// <summary>
        /// These media settings ignore their argument in this stub, unlike the SDK, which keeps
        /// them for media URLs.
        /// </summary>
        public SitecoreSSCSessionBuilder MediaLibraryRoot(string root) => this;

        public SitecoreSSCSessionBuilder MediaPrefix(string prefix) => this;

        public SitecoreSSCSessionBuilder DefaultMediaResourceExtension(string extension) => this;

        public ISitecoreSSCReadonlySession BuildReadonlySession() => new SitecoreSSCReadonlySession(_host, _database, _language);
    }
}
