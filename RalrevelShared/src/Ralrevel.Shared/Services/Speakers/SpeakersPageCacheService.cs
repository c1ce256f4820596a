/*
 * Builds the speakers page model from a JSON schedule fetched from the Sitecore endpoint.
 * SyncCacheModel turns each session into a service model, skips entries without a speaker name or
 * image, starts preloading each kept image and drops sessions that began before now.
 * GetSpeakersModel then groups what is left into one list entry per speaker, day and image, each
 * holding that speaker's session times in order.
 */
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Speakers;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Sitecore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading;

namespace Ralrevel.Shared.Services.Speakers
{
  public class SpeakersPageCacheService : ICacheService<SpeakersPageCacheModel>
  {
    private readonly ISitecoreDynamicDataSync _sitecoreDynamicDataSync;
    private readonly IConfigurationService _configurationService;

    public SpeakersPageCacheService(ISitecoreDynamicDataSync sitecoreDynamicDataSync, IConfigurationService configurationService)
    {
      _sitecoreDynamicDataSync = sitecoreDynamicDataSync;
      _configurationService = configurationService;
    }

    public async Task<SpeakersPageCacheModel> SyncCacheModel(Guid id)
    {
      var url = _configurationService.SitecoreEndpoint + "/lwc/mobile/en-us/speaker/schedule";
      var json = await _sitecoreDynamicDataSync.GetResults(url);
      // The response must be a JSON array; any other top-level JSON makes the cast throw
      // InvalidCastException.
      var result = (JArray)JsonConvert.DeserializeObject(json);
      var serviceModel = new List<SpeakerItemServiceModel>();

      foreach (var item in result.Children())
      {
        var speaker = item["Speaker"];
        // MobileProfileImage falls back to ProfileImage when empty; both may be empty, and the
        // check below filters those entries out.
        var model = new SpeakerItemServiceModel
        {
          StartTimeUtc = (DateTime)item["StartTimeUtc"],
          DisplayName = item["DisplayName"].ToString(),
          Speaker = new SpeakerDetailsServiceModel
          {
            Name = speaker["Name"].ToString(),
            MobileProfileImage = !string.IsNullOrEmpty(speaker["MobileProfileImage"].ToString()) ? speaker["MobileProfileImage"].ToString(): speaker["ProfileImage"].ToString()
          }
        };

        if (!string.IsNullOrEmpty(model?.Speaker?.Name)
              && !string.IsNullOrEmpty(model?.Speaker?.MobileProfileImage))
        {
          // Preload only starts fetching the image into the FFImageLoading cache; the model is
          // added without waiting for it.
          ImageService.Instance.LoadUrl(model.Speaker.MobileProfileImage).Preload();
          serviceModel.Add(model);
        }
      }
      // Compared in UTC against the current time, so a session that has already started is
      // dropped.
      var fromDate = serviceModel.Where(x => x.StartTimeUtc >= DateTime.UtcNow).ToList();
      return GetSpeakersModel(fromDate);
    }

    private SpeakersPageCacheModel GetSpeakersModel(IEnumerable<SpeakerItemServiceModel> serviceModel)
    {
      // Grouping uses the converted date, so one speaker's two sessions on the same converted day
      // become one entry with two times, while sessions on two days give two entries. Groups keep
      // their order of first appearance.
      var groupByDays = serviceModel.ToList()
       .GroupBy(s => new { Date = s.StartTimeUtc.UtcToCstTime().Date, s.Speaker.Name, s.Speaker.MobileProfileImage })
       .Select(g => new SpeakersPageListItemModel
       {
         DisplayDate = g.Key.Date.ToString("dddd, MMMM dd"),
         SpeakerName = g.Key.Name,
        SpeakerImageUrl=g.Key.MobileProfileImage,
        Times = g.Select(i => new SpeakerPageListItemTimeModel { DateTime = i.StartTimeUtc.UtcToCstTime(), Title = i.DisplayName }).OrderBy(t => t.DateTime).ToList(),
       });

      return new SpeakersPageCacheModel
      {
        IsEmpty = false,
        Speakers = groupByDays.ToList()
      };
    }
  }
}
