/*
 * Backs the full-screen video popup, choosing the active or inactive stream URL from the
 * application's streaming state. Streaming start and end events, and the player's video-completed
 * event, all re-announce StreamUrl and LivestreamSplashImage so the bound view picks up the
 * switch. Video completion pauses the player and rewinds it to zero only while streaming is
 * pending. The close command pops the modal.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.ApplicationState;
using States = Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Ralrevel.Shared.Services.Streaming.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Watch
{
    public class FullScreenVideoPopupViewModel : BaseViewModel<WatchPageCacheModel>
    {
        private readonly IApplicationState _applicationState;
        private readonly IPlayerState _playerState;

        public FullScreenVideoPopupViewModel(IApplicationState applicationState, IStreamingProcessor streamingProcessor, IPlayerState playerState)
        {
            _applicationState = applicationState;
            _playerState = playerState;
            streamingProcessor.StreamingStarted += StreamingStarted;
            streamingProcessor.StreamingEnded += StreamingEnded;

            // The removal only matches a handler from this same instance, so this instance holds
            // at most one subscription.
            _playerState.OnVideoCompleted -= VideoCompleted;
            _playerState.OnVideoCompleted += VideoCompleted;
        }

        private void VideoCompleted(object sender, EventArgs e)
        {
            // Rewinds only while streaming is Pending, so the inactive video is back at its start.
            // In any other state the position is kept and the player is just paused.
            if (_applicationState.StreamingState == States.StreamingStates.Pending)
                //Reset back to 0
                _playerState.Position = new TimeSpan(0);
            _playerState.State = Core.Renderers.Video.VideoStatus.Paused;
            ViewModelChanged();
        }

        public override Task InitializeViewModelData(object navigationData)
        {
            ViewModelChanged();
            return Task.CompletedTask;
        }

        public ICommand CloseVideoCommand => new Command(async () => await CloseVideoAsync());
        /// <summary>
        /// Any state other than Pending selects ActiveLiveStream, and Pending selects
        /// InactiveLiveStream; a null CacheModel yields null.
        /// </summary>
        public string StreamUrl => _applicationState.StreamingState !=
                                          States.StreamingStates.Pending
            ? CacheModel?.ActiveLiveStream
            : CacheModel?.InactiveLiveStream;

        private TimeSpan _position;

        public TimeSpan Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        private float _volume;

        public float Volume
        {
            get => _volume;
            set => SetProperty(ref _volume, value);
        }

        private string _livestreamSplashImage;

    
        public string LivestreamSplashImage
        {
            get => _livestreamSplashImage;
            set => SetProperty(ref _livestreamSplashImage, value);
        }

        /// <summary>
        /// Raises change notifications so bindings re-read the stream URL and splash image after a
        /// streaming-state change.
        /// </summary>
        private void ViewModelChanged()
        {
            OnPropertyChanged(nameof(StreamUrl));
            OnPropertyChanged(nameof(LivestreamSplashImage));
        }

        private void StreamingEnded(object sender, EventArgs e)
        {
            ViewModelChanged();
        }

        private void StreamingStarted(object sender, EventArgs e)
        {
            ViewModelChanged();
        }

        /// <summary>
        /// Close video popup redirects back to watch page
        /// </summary>
        private async Task CloseVideoAsync()
        {
            // Pops without animation, returning to the page beneath.
            await Navigation.PopModalAsync(false);
        }
    }
}
