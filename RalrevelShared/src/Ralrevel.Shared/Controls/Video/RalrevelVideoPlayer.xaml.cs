/*
 * Wraps an inner video player in a view whose overlay of controls fades in on tap and fades out
 * again after a delay. Playback position, volume, play/pause status and an active flag live in a
 * shared player state resolved from the app container, so they survive the view disappearing.
 * OnDisappearing stores position and volume and pauses; OnAppearing, source changes, page
 * activation and resuming playback restore them and drive the inner player. The host page must
 * call OnAppearing and OnDisappearing in pairs, because they add and remove the event handlers.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Autofac;

using Ralrevel.Shared.Core;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.Renderers.Video;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Ralrevel.Shared.Core.EventArguments;

namespace Ralrevel.Shared.Controls.Video
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RalrevelVideoPlayer : ContentView
    {
        /// <summary>
        /// Shared playback state that outlives this view and carries position, volume, status and
        /// an active flag between appearances.
        /// </summary>
        private readonly IPlayerState _playerState;
        /// <summary>
        /// App-wide state supplying the volume and the streaming state that decides whether
        /// playback resumes at a stored position.
        /// </summary>
        private readonly IApplicationState _applicationState;

        /// <summary>
        /// Names under which each fade animation is committed on this view.
        /// </summary>
        private const string _fadeOutAnimationKey = "_fadeOutAnimationKey";
        private const string _fadeInAnimationKey = "_fadeInAnimationKey";

        /// <summary>
        /// Both values are in milliseconds: each fade lasts 250 ms, and a fade-out is attempted
        /// 1600 ms after the controls are shown or play/pause is tapped.
        /// </summary>
        private const int _fadeAnimationDuration = 250;
        private const int _fadeOutAnimationDelayDuration = 1600;

        /// <summary>
        /// Backing field for ControlBarVisible; assign through the property so the overlay
        /// animation runs.
        /// </summary>
        private bool _controlBarVisible;
        /// <summary>
        /// True while the seek slider is being dragged; DelayFadeOutAsync checks it so the controls
        /// stay up mid-drag.
        /// </summary>
        private bool SliderFocused { get; set; }
        /// <summary>
        /// Every assignment, even of an unchanged value, starts a fade-in or fade-out.
        /// </summary>
        private bool ControlBarVisible
        {
            get => _controlBarVisible;
            set
            {
                _controlBarVisible = value;
                OnControlsVisibilityChanged();
            }
        }

        /// <summary>
        /// Position as tracked by this view; StoreVideoPlayerState copies it into the shared state,
        /// and RestoreVideoPlayerState reads it back before seeking.
        /// </summary>
        private TimeSpan _position;
        public TimeSpan Position
        {
            get => _position;
            set
            {
                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        /// <summary>
        /// Copied from the shared state on restore and written back on store; raises
        /// PropertyChanged so XAML bindings follow it.
        /// </summary>
        private float _volume;
        public float Volume
        {
            get => _volume;
            set
            {
                _volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }

        /// <summary>
        /// Media source; the constructor binds the inner player's source to this property.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(
                propertyName: nameof(Source),
                returnType: typeof(string),
                declaringType: typeof(RalrevelVideoPlayer),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Read only in OnAppearing to choose the layout, so a change takes effect at the next
        /// OnAppearing.
        /// </summary>
        public static readonly BindableProperty IsFullScreenProperty =
            BindableProperty.Create(
                propertyName: nameof(IsFullScreen),
                returnType: typeof(bool),
                declaringType: typeof(RalrevelVideoPlayer),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty BackgroundImageUrlProperty =
            BindableProperty.Create(
                propertyName: nameof(BackgroundImageUrl),
                returnType: typeof(string),
                declaringType: typeof(RalrevelVideoPlayer),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty FullScreenCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(FullScreenCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(RalrevelVideoPlayer),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CloseVideoCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(CloseVideoCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(RalrevelVideoPlayer),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set => SetValue(IsFullScreenProperty, value);
        }

        public string BackgroundImageUrl
        {
            get => (string)GetValue(BackgroundImageUrlProperty);
            set => SetValue(BackgroundImageUrlProperty, value);
        }

        public ICommand FullScreenCommand
        {
            get { return (ICommand)GetValue(FullScreenCommandProperty); }
            set { SetValue(FullScreenCommandProperty, value); }
        }

        public ICommand CloseVideoCommand
        {
            get { return (ICommand)GetValue(CloseVideoCommandProperty); }
            set { SetValue(CloseVideoCommandProperty, value); }
        }

        /// <summary>
        /// Each read of these properties builds a new Command over the same handler.
        /// </summary>
        public ICommand VideoAreaTappedCommand => new Command(VideoAreaTapped);

        /// <summary>
        /// The lambda awaits PlayPauseVideo so the delayed fade-out runs after the toggle.
        /// </summary>
        public ICommand PlayPauseVideoCommand => new Command(async () => await PlayPauseVideo());

        public ICommand SliderDragCompletedCommand => new Command(SliderDragCompleted);

        public ICommand SliderDragStartedCommand => new Command(SliderDragStarted);

        /// <summary>
        /// Resolves services from App.Container, so the container must be built before this view is
        /// created.
        /// </summary>
        public RalrevelVideoPlayer()
        {
            InitializeComponent();

            _playerState = App.Container.Resolve<IPlayerState>();
            _applicationState = App.Container.Resolve<IApplicationState>();

            // Uses this control as the binding source, so the inner player follows Source
            // regardless of BindingContext.
            videoPlayer.SetBinding(VideoPlayer.SourceProperty, new Binding("Source", source: this));
        }

        public void OnAppearing()
        {
            _playerState.SourceChanged += OnSourceChanged;
            _playerState.StateChanged += OnStateChanged;
            _playerState.PlayerPageActivated += OnPlayerPageActivated;
            _applicationState.VolumeChanged += VolumeOnChanged;

            // Copied before the restore so RestoreVideoPlayerState picks up the current app volume
            // instead of a stored one.
            _playerState.Volume = _applicationState.Volume;

            // Full screen shows the top bar, close icon and volume slider; otherwise only the
            // full-screen icon is shown and enabled.
            topVideoControls.IsVisible = IsFullScreen;
            topVideoControls.IsEnabled = IsFullScreen;
            closeImage.IsVisible = IsFullScreen;
            closeImage.IsEnabled = IsFullScreen;
            fullScreenImage.IsVisible = !IsFullScreen;
            fullScreenImage.IsEnabled = !IsFullScreen;
            volumeSlider.IsVisible = IsFullScreen;

            // On Android the inner player's Disappeared flag is cleared here and set again in
            // OnDisappearing.
            if(Device.RuntimePlatform == Device.Android)
            {
                videoPlayer.Disappeared = false;
            }

            RestoreVideoPlayerState();
        }

        /// <summary>
        /// Converts the slider's double value to float and stores it as the app-wide volume.
        /// </summary>
        private void OnVolumeChanged(object sender, ValueChangedEventArgs e)
        {
            _applicationState.Volume = (float)e.NewValue;
        }

        public void OnDisappearing()
        {
            // Storing before unsubscribing lets the next OnAppearing resume from this position and
            // volume.
            StoreVideoPlayerState();

            _playerState.SourceChanged -= OnSourceChanged;
            _playerState.StateChanged -= OnStateChanged;
            _playerState.PlayerPageActivated -= OnPlayerPageActivated;
            _applicationState.VolumeChanged -= VolumeOnChanged;

            if(Device.RuntimePlatform == Device.Android)
            {
                videoPlayer.Disappeared = true;
            }
        }

        /// <summary>
        /// Ending a drag clears the focus flag and hides the controls at once.
        /// </summary>
        private void SliderDragCompleted()
        {
            SliderFocused = ControlBarVisible = false;
        }

        /// <summary>
        /// Starting a drag shows the controls and marks the slider focused, so a pending delayed
        /// fade-out is skipped.
        /// </summary>
        private void SliderDragStarted()
        {
            SliderFocused = ControlBarVisible = true;
        }

        private void VideoAreaTapped()
        {
            ControlBarVisible = !ControlBarVisible;
        }

        /// <summary>
        /// Any status other than Playing, including Stopped, becomes Playing. Resuming restores the
        /// stored state; pausing stores position and volume and pauses the player. Either way the
        /// control bar fade-out is then attempted after the delay.
        /// </summary>
        private async Task PlayPauseVideo()
        {
            _playerState.State = _playerState.State == VideoStatus.Playing ? VideoStatus.Paused : VideoStatus.Playing;

            if (_playerState.State == VideoStatus.Playing)
            {
                RestoreVideoPlayerState();
            }
            else
            {
                StoreVideoPlayerState();
            }

            await DelayFadeOutAsync();
        }

        private void VolumeOnChanged(object sender, VolumeChangedEventArgs e)
        {
            // Keeps the shared state and the inner player at the same volume, so a later restore
            // doesn't revert it.
            _playerState.Volume = e.Volume;
            videoPlayer.Volume = e.Volume;
        }

        private void OnPlayerPageActivated(object sender, EventArgs e) => RestoreVideoPlayerState();

        private void OnControlsVisibilityChanged()
        {
            if (ControlBarVisible)
                OverlayFadeIn();
            else
                OverlayFadeOut();
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            RestoreVideoPlayerState();
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            UpdatePlayerState();
        }

        /// <summary>
        /// Example: tapping play at t=0 hides the controls at about t=1.6 s if still playing; if
        /// paused, or if the slider is being dragged with controls shown, they stay.
        /// </summary>
        private async Task DelayFadeOutAsync()
        {
            await Task.Delay(_fadeOutAnimationDelayDuration);

            if (_playerState.State == VideoStatus.Paused ||
               (SliderFocused && ControlBarVisible))
                return;

            ControlBarVisible = false;
        }

        /// <summary>
        /// The status name is used as the visual state name on all three elements, so the XAML must
        /// define states named exactly like each VideoStatus value.
        /// </summary>
        private void UpdatePlayerState()
        {
            VisualStateManager.GoToState(backgroundImage, _playerState.State.ToString());
            VisualStateManager.GoToState(videoPlayer, _playerState.State.ToString());
            VisualStateManager.GoToState(playPauseImage, _playerState.State.ToString());
        }

        /// <summary>
        /// Visual states and volume are always refreshed; the inner player is only driven while the
        /// shared state is active.
        /// </summary>
        private void RestoreVideoPlayerState()
        {
            UpdatePlayerState();
            Volume = _playerState.Volume;

            if (!_playerState.IsActive)
                return;

            switch (_playerState.State)
            {
                case VideoStatus.Stopped:
                    videoPlayer.Stop();
                    break;
                case VideoStatus.Playing:
                    // Seeks to the stored position only when the streaming state differs from its
                    // enum default; otherwise plays without a position argument.
                    if (_applicationState.StreamingState != default(Core.ApplicationState.States.StreamingStates))
                    {
                        Position = _playerState.Position;
                        videoPlayer.Play(Position);
                    }
                    else
                    {
                        videoPlayer.Play();
                    }

                    // Resuming playback also hides the controls.
                    ControlBarVisible = false;
                    break;
                case VideoStatus.Paused:
                    videoPlayer.Pause();
                    break;
                default:
                    // Any status besides Stopped, Playing and Paused throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Pauses the inner player but leaves _playerState.State unchanged.
        /// </summary>
        private void StoreVideoPlayerState()
        {
            _playerState.Position = Position;
            _playerState.Volume = Volume;
            videoPlayer.Pause();
        }

        /// <summary>
        /// All six fades run in parallel over the whole 250 ms, each child spanning the set's 0 to
        /// 1 range, at 16 ms per frame.
        /// </summary>
        private void OverlayFadeOut()
        {
            var animationSet = new Animation();
            var opacityAnimationVideoPlayerOverlay = new Animation(x => videoPlayerOverlay.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);
            // Each control starts from the overlay's current opacity, not its own; with the
            // overlay at 0.5 the play/pause icon goes 0.5 to 0.
            var opacityAnimationPlayPause = new Animation(x => playPauseImage.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);
            var opacityAnimationTopControls = new Animation(x => topVideoControls.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);
            var opacityAnimationCloseImage = new Animation(x => closeImage.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);
            var opacityAnimationFullScreenImage = new Animation(x => fullScreenImage.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);
            var opacityAnimationVolumeSlider = new Animation(x => volumeSlider.Opacity = x, videoPlayerOverlay.Opacity, 0, Easing.Linear);

            animationSet.Add(0, 1, opacityAnimationVideoPlayerOverlay);
            animationSet.Add(0, 1, opacityAnimationPlayPause);
            animationSet.Add(0, 1, opacityAnimationTopControls);
            animationSet.Add(0, 1, opacityAnimationCloseImage);
            animationSet.Add(0, 1, opacityAnimationFullScreenImage);
            animationSet.Add(0, 1, opacityAnimationVolumeSlider);
            animationSet.Commit(this, _fadeOutAnimationKey, 16, _fadeAnimationDuration, Easing.Linear);
        }

        /// <summary>
        /// Darkens the overlay to 0.5 and brings each control to full opacity, again starting from
        /// the overlay's current value; on completion a delayed fade-out is scheduled.
        /// </summary>
        private void OverlayFadeIn()
        {
            var animationSet = new Animation();
            var opacityAnimationVideoPlayerOverlay = new Animation(x => videoPlayerOverlay.Opacity = x, videoPlayerOverlay.Opacity, 0.5, Easing.Linear);
            var opacityAnimationPlayPause = new Animation(x => playPauseImage.Opacity = x, videoPlayerOverlay.Opacity, 1, Easing.Linear);
            var opacityAnimationTopControls = new Animation(x => topVideoControls.Opacity = x, videoPlayerOverlay.Opacity, 1, Easing.Linear);
            var opacityAnimationCloseImage = new Animation(x => closeImage.Opacity = x, videoPlayerOverlay.Opacity, 1, Easing.Linear);
            var opacityAnimationFullScreenImage = new Animation(x => fullScreenImage.Opacity = x, videoPlayerOverlay.Opacity, 1, Easing.Linear);
            var opacityAnimationVolumeSlider = new Animation(x => volumeSlider.Opacity = x, videoPlayerOverlay.Opacity, 1, Easing.Linear);

            animationSet.Add(0, 1, opacityAnimationVideoPlayerOverlay);
            animationSet.Add(0, 1, opacityAnimationPlayPause);
            animationSet.Add(0, 1, opacityAnimationTopControls);
            animationSet.Add(0, 1, opacityAnimationCloseImage);
            animationSet.Add(0, 1, opacityAnimationFullScreenImage);
            animationSet.Add(0, 1, opacityAnimationVolumeSlider);

            animationSet.Commit(this, _fadeInAnimationKey, 16, _fadeAnimationDuration, Easing.Linear,
                (v, c) =>
                {
                    // The delayed fade-out runs as a thread-pool task, so the finish callback
                    // returns at once.
                    Task.Run(async () =>
                    {
                        await DelayFadeOutAsync();
                    });
                });
        }
    }
}
