/*
 * Builds the support page's cache model from a Sitecore item. It fetches the item by id, reads its
 * fields into a keyed collection and copies each named field into the model, marking the model as
 * not empty.
 */
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Models.Support;
using Ralrevel.Shared.Services.Sitecore;
using System;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Support
{
  public class SupportPageCacheService : ICacheService<SupportPageCacheModel>
  {
    private readonly ISitecoreSync _sitecoreSync;

    public SupportPageCacheService(ISitecoreSync sitecoreSync)
    {
      _sitecoreSync = sitecoreSync;
    }

    public async Task<SupportPageCacheModel> SyncCacheModel(Guid id)
    {
      var sitecoreItem = await _sitecoreSync.GetSitecoreItemAsync(id);
      var items = _sitecoreSync.GetFields(sitecoreItem);
      // Fields are looked up by the item's field names exactly as written, spaces included, so
      // renaming a field in Sitecore means changing the key here.
      return new SupportPageCacheModel
      {
        IsEmpty = false,
        Title = items["Title"],
        Subtitle = items["Subtitle"],
        BackgroundImageUrl = items["Background Image"],
        ImageUrl = items["Image"],
        ImageDescription = items["Image Description"],
        ButtonText = items["Button Text"],
        DonationUrl = items["Donation Url"],
        DonationNotice = items["Donation Notice"],
        BottomImageUrl = items["Bottom Image"],
        Description = items["Description"],
      };
    }
  }
}
