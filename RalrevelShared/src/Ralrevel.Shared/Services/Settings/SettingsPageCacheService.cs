/*
 * Builds the settings page model from one Sitecore item: it reads the item by id, flattens its
 * fields with GetFields, and copies six named fields into the model.
 */
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Services.Sitecore;
using System;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Settings
{
  public class SettingsPageCacheService : ICacheService<SettingsPageCacheModel>
  {
    private readonly ISitecoreSync _sitecoreSync;

    public SettingsPageCacheService(ISitecoreSync sitecoreSync)
    {
      _sitecoreSync = sitecoreSync;
    }

    public async Task<SettingsPageCacheModel> SyncCacheModel(Guid id)
    {
      // A failed read returns null, which makes GetFields throw ArgumentNullException; a field
      // name missing from the item makes the indexer throw KeyNotFoundException.
      var sitecoreItem = await _sitecoreSync.GetSitecoreItemAsync(id);
      var items = _sitecoreSync.GetFields(sitecoreItem);
      return new SettingsPageCacheModel
      {
        IsEmpty = false,
        PrivacyPolicyUrl = items["Privacy Policy"],
        TermOfUseUrl = items["Terms of Use"],
        FacebookUrl = items["Facebook"],
        YouTubeUrl = items["Youtube"],
        TwitterUrl = items["Twitter"],
        InstagramUrl = items["Instagram"],
      };
    }
  }
}
