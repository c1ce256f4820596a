/*
 * Read-only view of the watch page built from its cache model. It holds both the Active and the
 * Inactive content sets and the start and end times. IsStreaming is the only settable value and is
 * not taken from the cache, so it starts false and must be set separately.
 */
namespace Ralrevel.Shared.Models.Watch
{
    using Common;

    public class WatchPageModel : StreamingCounterPageModel
    {
        /// <summary>
        /// Defaults to false; the constructor does not touch it.
        /// </summary>
        public bool IsStreaming { get; set; }

        public string ActiveWelcomeTitle { get; }

        public string ActiveWelcomeDescription { get; }

        public string ActiveLiveStream { get; }

        public string ActiveVideoMessage { get; }

        public string ActiveThumbnailImage { get; }

        public string ActiveLivestreamSplashImage { get; }

        public string InactiveVideoMessage { get; }

        public string InactiveThumbnailImage { get; }

        public string InactiveLivestreamSplashImage { get; }

        public string InactiveLiveStream { get; }

        public string InactiveWelcomeTitle { get; }

        public string InactiveWelcomeDescription { get; }

        public string StartTimeUtc { get; }

        public string EndTimeUtc { get; }

        public string ShareApplicationUrl { get; }

        /// <summary>
        /// Copies all fifteen values one to one. StartTimeUtc and EndTimeUtc remain strings with no
        /// parsing, and a null cache model would throw on the first read.
        /// </summary>
        public WatchPageModel(WatchPageCacheModel cachingModel)
        {
            ActiveLiveStream = cachingModel.ActiveLiveStream;
            ActiveThumbnailImage = cachingModel.ActiveThumbnailImage;
            ActiveVideoMessage = cachingModel.ActiveVideoMessage;
            ActiveWelcomeDescription = cachingModel.ActiveWelcomeDescription;
            ActiveWelcomeTitle = cachingModel.ActiveWelcomeTitle;
            ActiveLivestreamSplashImage = cachingModel.ActiveLivestreamSplashImage;
            EndTimeUtc = cachingModel.EndTimeUtc;
            InactiveLiveStream = cachingModel.InactiveLiveStream;
            InactiveThumbnailImage = cachingModel.InactiveThumbnailImage;
            InactiveLivestreamSplashImage = cachingModel.InactiveLivestreamSplashImage;
            InactiveVideoMessage = cachingModel.InactiveVideoMessage;
            InactiveWelcomeDescription = cachingModel.InactiveWelcomeDescription;
            InactiveWelcomeTitle = cachingModel.InactiveWelcomeTitle;
            StartTimeUtc = cachingModel.StartTimeUtc;
            ShareApplicationUrl = cachingModel.ShareApplicationUrl;
        }
    }
}
