/*
 * Fills the landing-page cache model from a Sitecore item. It fetches the item by id, reads its
 * fields, and maps the "Title" and "Sub text" fields to the title and description.
 */
namespace Ralrevel.Shared.Services.Account
{
    using System;
    using System.Threading.Tasks;

    using Ralrevel.Shared.Core.Caching.Interface;

    using Models.Account;

    using Sitecore;

    public class LandingPageCacheService : ICacheService<LandingPageCacheModel>
    {
        private readonly ISitecoreSync _sitecoreSync;

        public LandingPageCacheService(ISitecoreSync sitecoreSync)
        {
            _sitecoreSync = sitecoreSync;
        }

        public async Task<LandingPageCacheModel> SyncCacheModel(Guid id)
        {
            var item = await _sitecoreSync.GetSitecoreItemAsync(id);
            var itemFields = _sitecoreSync.GetFields(item);
            // IsEmpty is false on every model this method returns.
            return new LandingPageCacheModel
            {
                IsEmpty = false,
                Title = itemFields["Title"],
                Description = itemFields["Sub text"]
            };
        }
    }
}
