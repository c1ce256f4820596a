/*
 * Cached watch-page content in two sets, Active and Inactive. Each set has a welcome title and
 * description, a stream, a video message, a thumbnail and a splash image. The model also holds
 * start and end times kept as strings, plus a share link.
 */
namespace Ralrevel.Shared.Models.Watch
{
    using System;

    using Core.Caching.Models;

    public class WatchPageCacheModel : BaseCacheModel
    {
        /// <summary>
        /// Fixed for every instance and parsed from the literal on each read.
        /// </summary>
        public override Guid Id => Guid.Parse("09983fa9-38e9-4abf-b0b3-ddc27d3e8ba1");

        public string ActiveWelcomeTitle { get; set; }

        public string ActiveWelcomeDescription { get; set; }

        public string ActiveLiveStream { get; set; }

        public string ActiveVideoMessage { get; set; }

        public string ActiveThumbnailImage { get; set; }

        public string ActiveLivestreamSplashImage { get; set; }

        public string InactiveVideoMessage { get; set; }

        public string InactiveThumbnailImage { get; set; }

        public string InactiveLivestreamSplashImage { get; set; }

        public string InactiveLiveStream { get; set; }

        public string InactiveWelcomeTitle { get; set; }

        public string InactiveWelcomeDescription { get; set; }

        /// <summary>
        /// The times stay unparsed strings here and in WatchPageModel.
        /// </summary>
        public string StartTimeUtc { get; set; }

        public string EndTimeUtc { get; set; }

        public string ShareApplicationUrl { get; set; }
    }
}
