/*
 * Drives the watch page: every stream, text and image property picks its active or inactive cached
 * value depending on whether the streaming state is Pending. Connectivity, streaming-start and
 * streaming-end events, plus the player's completion event, raise change notifications for those
 * properties. The OnPropertyChanged override turns each StreamUrl notification into an update of
 * the shared player state, so re-announcing StreamUrl is how the player's source gets refreshed.
 * The read-more toggle switches the video message between two truncated lines and full wrapping.
 */
using Ralrevel.Shared.Core.ApplicationState;
using States = Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.ApplicationState.EventArguments;
using Ralrevel.Shared.Core.Renderers.Video;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.Streaming.Interface;
using Ralrevel.Shared.Views.Watch;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Watch
{
    public class WatchViewModel : BaseViewModel<WatchPageCacheModel>
    {
        private readonly IApplicationState _applicationState;
        private readonly IStreamingProcessor _streamingProcessor;
        private readonly IPlayerState _playerState;

        public WatchViewModel(IApplicationState applicationState, IStreamingProcessor streamingProcessor, IPlayerState playerState)
        {
            _applicationState = applicationState;
            _streamingProcessor = streamingProcessor;
            _playerState = playerState;

            // The removal only matches this instance's handler, so it is subscribed once. Because
            // this is set here rather than in RegisterEvents, it stays active while the other
            // events are deregistered.
            _playerState.OnVideoCompleted -= VideoCompleted;
            _playerState.OnVideoCompleted += VideoCompleted;
        }

        public ICommand FullScreenCommand => new Command(async () => await FullScreen());
        /// <summary>
        /// With StreamingState Pending, every property in this group returns its Inactive value;
        /// any other state returns the Active one. A null CacheModel gives null.
        /// </summary>
        public string StreamUrl => _applicationState.StreamingState !=
                                          States.StreamingStates.Pending
            ? CacheModel?.ActiveLiveStream
            : CacheModel?.InactiveLiveStream;
        public string VideoMessage => _applicationState.StreamingState !=
                                          States.StreamingStates.Pending
            ? CacheModel?.ActiveVideoMessage
            : CacheModel?.InactiveVideoMessage;
        public string LivestreamSplashImage => _applicationState.StreamingState !=
                                           States.StreamingStates.Pending
            ? CacheModel?.ActiveLivestreamSplashImage
            : CacheModel?.InactiveLivestreamSplashImage;
        public string ThumbnailImage => _applicationState.StreamingState !=
                                       States.StreamingStates.Pending
            ? CacheModel?.ActiveThumbnailImage
            : CacheModel?.InactiveThumbnailImage;
        public string WelcomeTitle => _applicationState.StreamingState !=
                                       States.StreamingStates.Pending
            ? CacheModel?.ActiveWelcomeTitle
            : CacheModel?.InactiveWelcomeTitle;
        public string WelcomeDescription => _applicationState.StreamingState !=
                                     States.StreamingStates.Pending
            ? CacheModel?.ActiveWelcomeDescription
            : CacheModel?.InactiveWelcomeDescription;

        private bool _videoMessageExpanded;
        public bool VideoMessageExpanded
        {
            get => _videoMessageExpanded;
            set
            {
                // The three dependent notifications are raised on every set, even when the value
                // does not change.
                SetProperty(ref _videoMessageExpanded, value);
                OnPropertyChanged(nameof(VideoMessageLineBreakMode));
                OnPropertyChanged(nameof(ExpandLinkText));
                OnPropertyChanged(nameof(VideoMessageMaxLines));
            }
        }
        /// <summary>
        /// When expanded this gives WordWrap, "Read Less" and int.MaxValue lines; when collapsed it
        /// gives TailTruncation, "Read More" and 2 lines.
        /// </summary>
        public LineBreakMode VideoMessageLineBreakMode => VideoMessageExpanded ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation;
        public string ExpandLinkText => VideoMessageExpanded ? "Read Less" : "Read More";
        public int VideoMessageMaxLines => VideoMessageExpanded ? int.MaxValue : 2;

        public override string Title => "Watch Live";

        public override Task InitializeViewModelData(object navigationData)
        {
            ViewModelChanged();
            // Notifications are raised first, so the player's source is set from the current state
            // before base initialisation runs.
            return base.InitializeViewModelData(navigationData);
        }

        #region events
        public override void RegisterEvents()
        {
            _applicationState.ConnectivityStateChanged += ConnectivityState_OnChanged;
            _streamingProcessor.StreamingStarted += StreamingStarted;
            _streamingProcessor.StreamingEnded += StreamingEnded;
        }

        public override void DeregisterEvents()
        {
            _applicationState.ConnectivityStateChanged -= ConnectivityState_OnChanged;
            _streamingProcessor.StreamingStarted -= StreamingStarted;
            _streamingProcessor.StreamingEnded -= StreamingEnded;
        }
        #endregion

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only StreamUrl notifications continue past this point. They set the player to
            // Playing when streaming is Pending and then push StreamUrl into the player's Source,
            // so ViewModelChanged, connectivity changes and streaming events all refresh the
            // player.
            if (propertyName != nameof(StreamUrl)) 
                return;

            //Re-assuring State
            if (_applicationState.StreamingState == States.StreamingStates.Pending)
                _playerState.State = VideoStatus.Playing;

            _playerState.Source = StreamUrl;
        }

        private async Task FullScreen()
        {
            // Opens the shared popup instance modally; the popup's own close command pops it.
            await Navigation.PushModalAsync(FullScreenVideoPopup.Instance);
        }

        private void ConnectivityState_OnChanged(object sender, ConnectivityStateEventArgs e)
        {
            // Re-announcing StreamUrl reassigns the player source through the override.
            OnPropertyChanged(nameof(StreamUrl));
        }

        /// <summary>
        /// Refresh view after it updates cache model data with latest.
        /// </summary>
        private void ViewModelChanged()
        {
            OnPropertyChanged(nameof(StreamUrl));
            OnPropertyChanged(nameof(VideoMessage));
            OnPropertyChanged(nameof(ThumbnailImage));
            OnPropertyChanged(nameof(WelcomeTitle));
            OnPropertyChanged(nameof(WelcomeDescription));
            OnPropertyChanged(nameof(LivestreamSplashImage));
        }

        private void StreamingEnded(object sender, EventArgs e)
        {
            // The player is paused before the source is switched; if the state is Pending, the
            // override then sets it back to Playing.
            _playerState.State = VideoStatus.Paused;
            ViewModelChanged();
        }

        private void StreamingStarted(object sender, EventArgs e)
        {
            ViewModelChanged();
        }

        private void VideoCompleted(object sender, EventArgs e)
        {
            // In Pending, the position goes back to zero, and because ViewModelChanged re-raises
            // StreamUrl, the override sets Playing again, so the inactive video restarts from the
            // beginning. In other states the player stays paused.
            if(_applicationState.StreamingState == States.StreamingStates.Pending)
                //Reset back to 0
                _playerState.Position = new TimeSpan(0);
            _playerState.State = Core.Renderers.Video.VideoStatus.Paused;
            ViewModelChanged();
        }
    }
}
