/*
 * Wraps a video player with a background image and a play icon, moving all three between visual
 * states named after the player's status values. The constructor binds the player's Source and
 * AutoPlay to this view's own properties. Position holds the playback point: pausing or opening
 * full screen saves it, and playing writes it back so playback resumes there. The host must call
 * OnAppearing and OnDisappearing in pairs, because they add and remove the volume handler and set
 * the Android Disappeared flag. Disappearing also pauses playback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Views.Watch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Renderers = Ralrevel.Shared.Core.Renderers;

namespace Ralrevel.Shared.Controls.Video
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoView : ContentView
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoView), default(string), BindingMode.TwoWay);
        /// <summary>
        /// The callback reacts only when AutoPlay goes from false to true; see AutoPlayChanged.
        /// </summary>
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoView), false, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((VideoView)bindable).AutoPlayChanged(oldValue, newValue));
        public static readonly BindableProperty BackgroundImageUrlProperty = BindableProperty.Create(nameof(BackgroundImageUrl), typeof(string), typeof(VideoView), string.Empty, BindingMode.TwoWay);

        protected IApplicationState _applicationState;

        /// <summary>
        /// Each read of these command properties creates a new Command instance.
        /// </summary>
        public ICommand PlayVideoCommand => new Command(PlayVideo);

        public ICommand FullScreenCommand => new Command(async () => await OpenVideoInFullScreenAsync());

        public ICommand PauseVideoCommand => new Command(PauseVideo);

        public VideoView()
        {
            InitializeComponent();

            // Resolved from the app container during construction, so App.Container must be built
            // before any VideoView is created.
            _applicationState = App.Container.Resolve<IApplicationState>();

            videoPlayer.SetBinding(Renderers.Video.VideoPlayer.SourceProperty, new Binding(nameof(Source), source: this));
            videoPlayer.SetBinding(Renderers.Video.VideoPlayer.AutoPlayProperty, new Binding(nameof(AutoPlay), source: this));
            // The initial visual state reflects AutoPlay at construction time. Later changes from
            // false to true are handled in AutoPlayChanged.
            SetControlState(AutoPlay ? Renderers.Video.VideoStatus.Playing : Renderers.Video.VideoStatus.Stopped);
        }

        public string Source
        {
            get
            {
                return (string)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        public bool AutoPlay
        {
            get
            {
                return (bool)GetValue(AutoPlayProperty);
            }
            set
            {
                SetValue(AutoPlayProperty, value);
            }
        }

        public string BackgroundImageUrl
        {
            get
            {
                return (string)GetValue(BackgroundImageUrlProperty);
            }
            set
            {
                SetValue(BackgroundImageUrlProperty, value);
            }
        }

        /// <summary>
        /// A plain property, not bindable. On first play it is TimeSpan.Zero, so playback starts
        /// from the beginning.
        /// </summary>
        public TimeSpan Position
        {
            get;
            set;
        }

        public virtual void OnAppearing()
        {
            _applicationState.VolumeChanged += VolumeOnChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                videoPlayer.Disappeared = false;
            }
        }

        public virtual void OnDisappearing()
        {
            // This must pair with the subscription in OnAppearing. Two OnAppearing calls in a row
            // would attach the handler twice, and one OnDisappearing would remove only one of
            // them.
            _applicationState.VolumeChanged -= VolumeOnChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                videoPlayer.Disappeared = true;
            }

            if (videoPlayer.Status == Renderers.Video.VideoStatus.Playing)
            {
                PauseVideo();
            }
        }

        /// <summary>
        /// BackgroundImageUrl has no propertyChanged callback, so this override copies each new
        /// value into the image.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == BackgroundImageUrlProperty.PropertyName)
            {
                BackgroundImage.Source = BackgroundImageUrl;
            }
        }

        private void PlayVideo()
        {
            videoPlayer.Position = Position;

            videoPlayer.Play();

            SetControlState(Renderers.Video.VideoStatus.Playing);
        }

        private void PauseVideo()
        {
            // When the player is not playing this is a no-op, so the saved Position and the
            // current visual state are kept.
            if (videoPlayer.Status != Renderers.Video.VideoStatus.Playing)
            {
                return;
            }

            Position = videoPlayer.Position;

            videoPlayer.Pause();
            
            SetControlState(Renderers.Video.VideoStatus.Paused);
        }

        private void SetControlState(Renderers.Video.VideoStatus newState)
        {
            // The state name is the enum name, such as "Paused". An element changes only if its
            // visual state groups define a state with that name.
            VisualStateManager.GoToState(videoPlayer, newState.ToString());
            VisualStateManager.GoToState(BackgroundImage, newState.ToString());
            VisualStateManager.GoToState(PlayIcon, newState.ToString());
        }

        private async Task OpenVideoInFullScreenAsync()
        {
            // There is no status check here, unlike in PauseVideo. The position is captured and
            // the Paused state is set even when the player was stopped.
            Position = videoPlayer.Position;
            
            videoPlayer.Pause();

            SetControlState(Renderers.Video.VideoStatus.Paused);
            
            await Navigation.PushModalAsync(FullScreenVideoPopup.Instance);
        }

        private void VolumeOnChanged(object sender, VolumeChangedEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Volume changes from application state reach the player only on iOS.
                videoPlayer.Volume = e.Volume;
            }
        }

        private void AutoPlayChanged(object oldValue, object newValue)
        {
            var oldAutoPlayState = (bool)oldValue;
            var newAutoPlayState = (bool)newValue;

            // Going from true to false leaves the visual state unchanged. The player receives the
            // new value through the binding.
            if (!oldAutoPlayState && newAutoPlayState)
            {
                SetControlState(Renderers.Video.VideoStatus.Playing);
            }
        }
    }
}
