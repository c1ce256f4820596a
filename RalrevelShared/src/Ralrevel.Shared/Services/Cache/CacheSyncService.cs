/*
 * Fetches the cache statistics document from the Sitecore endpoint and turns it into a
 * CacheSyncModel. The model holds the root path and one ItemId/RevisionId pair per entry in the
 * Statistics array. Get makes one request per call and keeps no state.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Sitecore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ralrevel.Shared.Services.Cache
{
    public class CacheSyncService : ICacheSyncService
    {
        private readonly IConfigurationService _configurationService;
        private readonly ISitecoreDynamicDataSync _sitecoreDynamicDataSync;

        public CacheSyncService(IConfigurationService configurationService, ISitecoreDynamicDataSync sitecoreDynamicDataSync)
        {
            _configurationService = configurationService;
            _sitecoreDynamicDataSync = sitecoreDynamicDataSync;
        }

        public async Task<CacheSyncModel> Get()
        {
            var syncUrl = $"{_configurationService.SitecoreEndpoint}/lwc/mobile/en-us/cache/statistics";
            var results = await _sitecoreDynamicDataSync.GetResults(syncUrl);
            // A non-JSON body makes JObject.Parse throw, and nothing in this method catches it.
            var json = JObject.Parse(results);

            var model = new CacheSyncModel();

            // The JObject indexer returns null for a missing property, so a response without Root
            // or Statistics throws NullReferenceException.
            model.RootPath = json["Root"].ToString();
            model.Items = new System.Collections.Generic.List<CacheSyncItem>();

            foreach (var item in json["Statistics"])
            {
                CacheSyncItem cacheItem = new CacheSyncItem();

                // Guid.Parse throws FormatException on a malformed id, so one bad entry fails the
                // whole sync.
                cacheItem.ItemId = Guid.Parse( item["ItemId"].ToString() );
                cacheItem.RevisionId = Guid.Parse( item["RevisionId"].ToString() );

                model.Items.Add(cacheItem);
            }

            return model;
        }
    }
}
