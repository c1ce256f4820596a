// Stand-in for Sitecore.MobileSDK: a read-only session doing HTTP GETs on the SSC item API of its host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sitecore.MobileSDK.API.Items;
using Sitecore.MobileSDK.API.Request;

namespace Sitecore.MobileSDK.API.Session
{
    public interface ISitecoreSSCReadonlySession : IDisposable
    {
        Task<IEnumerable<ISitecoreItem>> ReadItemAsync(IReadItemByIdRequest request);
        Task<IEnumerable<ISitecoreItem>> ReadChildrenAsync(IReadItemByIdRequest request);
    }

    public class SitecoreSSCReadonlySession : ISitecoreSSCReadonlySession
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string _host;
        private readonly string _query;

        public SitecoreSSCReadonlySession(string host, string database, string language)
        {
            _host = host.TrimEnd('/');
            _query = $"?database={Uri.EscapeDataString(database)}&language={Uri.EscapeDataString(language)}";
        }

        public Task<IEnumerable<ISitecoreItem>> ReadItemAsync(IReadItemByIdRequest request) => Read(request.ItemId, "");

        public Task<IEnumerable<ISitecoreItem>> ReadChildrenAsync(IReadItemByIdRequest request) => Read(request.ItemId, "/children");

        private async Task<IEnumerable<ISitecoreItem>> Read(string itemId, string route)
        {
            var url = $"{_host}/sitecore/api/ssc/item/{Uri.EscapeDataString(itemId)}{route}{_query}";
            using (var response = await Client.GetAsync(url))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return Enumerable.Empty<ISitecoreItem>();

                response.EnsureSuccessStatusCode();
                var json = JToken.Parse(await response.Content.ReadAsStringAsync());
                IEnumerable<JObject> items = json is JArray array ? array.Children<JObject>() : new[] { (JObject)json };
                return items.Select(i => (ISitecoreItem)new ScItem(i)).ToList();
            }
        }

        public void Dispose()
        {
        }
    }
}
