/*
 * Builds the watch-page cache model from a livestream schedule JSON document fetched from the
 * configured endpoint. It copies each field into a WatchPageCacheModel and turns the active and
 * inactive stream ids into playback URLs through GetVideoUrl. It also has two side effects. First,
 * it starts preloading four images into the FFImageLoading cache. Second, when both schedule times
 * parse, it registers a streaming timer with the streaming processor. That timer uses the active
 * stream's details, with the times converted by UtcToCstTime.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Sitecore;
using Ralrevel.Shared.Services.Streaming.Interface;
using Newtonsoft.Json.Linq;
using FFImageLoading;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Common;

namespace Ralrevel.Shared.Services.Watch
{
    public class WatchPageCacheService : ICacheService<WatchPageCacheModel>
    {
        private readonly ISitecoreDynamicDataSync _sitecoreDynamicDataSync;
        private readonly IConfigurationService _configurationService;
        private readonly IStreamingProcessor _streamingProcessor;

        public WatchPageCacheService(ISitecoreDynamicDataSync sitecoreDynamicDataSync,
            IConfigurationService configurationService,
            IStreamingProcessor streamingProcessor)
        {
            _sitecoreDynamicDataSync = sitecoreDynamicDataSync;
            _configurationService = configurationService;
            _streamingProcessor = streamingProcessor;
        }

        /// <summary>
        /// Failures from the fetch or from JObject.Parse are not caught here and propagate to the
        /// caller. A missing JSON key becomes null through the ?. operator.
        /// </summary>
        public async Task<WatchPageCacheModel> SyncCacheModel(Guid id)
        {
            // Only the endpoint prefix comes from configuration, and the rest of the path is
            // fixed.
            var watchUrl = $@"{_configurationService.SitecoreEndpoint}/raldadex/mobile/en-us/livestream/schedule";

            var response = await _sitecoreDynamicDataSync.GetResults(watchUrl);

            var watchObject = JObject.Parse(response);

            // IsEmpty is false whenever parsing succeeds, even if every field turned out null.
            var item = new WatchPageCacheModel
            {
                IsEmpty = false,
                ActiveWelcomeTitle = watchObject["ActiveWelcomeTitle"]?.ToString(),
                ActiveWelcomeDescription = watchObject["ActiveWelcomeDescription"]?.ToString(),
                ActiveLiveStream = GetVideoUrl(watchObject["ActiveLivestreamId"]?.ToString()),

                ActiveVideoMessage = watchObject["ActiveVideoMessage"]?.ToString(),
                ActiveThumbnailImage = watchObject["ActiveThumbnailImage"]?.ToString(),
                ActiveLivestreamSplashImage = watchObject["ActiveLivestreamSplashImage"]?.ToString(),

                InactiveVideoMessage = watchObject["InactiveVideoMessage"]?.ToString(),
                InactiveThumbnailImage = watchObject["InactiveThumbnailImage"]?.ToString(),
                InactiveLivestreamSplashImage = watchObject["InactiveLivestreamSplashImage"]?.ToString(),
                InactiveLiveStream = GetVideoUrl(watchObject["InactiveLivestreamId"]?.ToString()),
                InactiveWelcomeTitle = watchObject["InactiveWelcomeTitle"]?.ToString(),
                InactiveWelcomeDescription = watchObject["InactiveWelcomeDescription"]?.ToString(),

                StartTimeUtc = watchObject["StartTimeUtc"]?.ToString(),
                EndTimeUtc = watchObject["EndTimeUtc"]?.ToString(),
                ShareApplicationUrl = watchObject["ShareApplicationUrl"]?.ToString()
            };

            // Preload starts loading each URL into the image cache without being awaited, so this
            // method does not wait for the downloads.
            ImageService.Instance.LoadUrl(item.ActiveThumbnailImage).Preload();
            ImageService.Instance.LoadUrl(item.ActiveLivestreamSplashImage).Preload();

            ImageService.Instance.LoadUrl(item.InactiveThumbnailImage).Preload();
            ImageService.Instance.LoadUrl(item.InactiveLivestreamSplashImage).Preload();

            // Both times must parse; if either is missing or malformed, no timer is created and
            // the model is still returned. TryParse uses the current culture's date formats.
            if (DateTime.TryParse(item.StartTimeUtc, out var startTimeUtc) && DateTime.TryParse(item.EndTimeUtc, out var endTimeUtc))
            {
                // Only the active stream's URL, title and description go into the timer model. The
                // inactive fields are not used here.
                _streamingProcessor.CreateStreamingTimer(new LiveStreamCacheModel
                {
                    StartTime = startTimeUtc.UtcToCstTime(),
                    EndTime = endTimeUtc.UtcToCstTime(),
                    Url = item.ActiveLiveStream,
                    Description = item.ActiveWelcomeDescription,
                    Title = item.ActiveWelcomeTitle
                });
            }

            return item;
        }

        private string GetVideoUrl(string streamId)
        {
            // The id is inserted into the path unescaped; for example, "abc" yields
            // .../media/abc/file.m3u8 followed by the fixed query string.
            return $"https://link.theplatform.com/s/YOUR_ACCOUNT_ID/media/{streamId}/file.m3u8?formats=m3u,mpeg4&format=redirect&auto=true&player=Xamarin+App";
        }
    }
}
