/*
 * Tracks the app-wide streaming, navigation, connectivity and volume state, and raises events when
 * they change. Streaming state comes from the streaming processor's events, and navigation state
 * comes from MoveToPage and ClearNavigationState. Each of those changes recomputes a single
 * VisualState from the navigation and streaming pair, and ViewStateChanged fires only when that
 * result differs. Connectivity is read live from Xamarin.Essentials, and platform connectivity
 * changes are re-raised as ConnectivityStateChanged.
 */
using System;
using System.Linq;
using Ralrevel.Shared.Core.ApplicationState.EventArguments;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Services.Streaming.Interface;
using Xamarin.Essentials;

namespace Ralrevel.Shared.Core.ApplicationState
{
    public class ApplicationState : IApplicationState
    {
        /// <summary>
        /// Starts at full volume (1f) until a caller sets it.
        /// </summary>
        private float _volume = 1f;

        public event EventHandler<ViewStateEventArgs> ViewStateChanged;
        public event EventHandler<ConnectivityStateEventArgs> ConnectivityStateChanged;
        public event EventHandler<VolumeChangedEventArgs> VolumeChanged;

        /// <summary>
        /// The handlers are attached for the object's whole lifetime, which is why it is registered
        /// as a single instance.
        /// </summary>
        public ApplicationState(IStreamingProcessor streamingProcessor)
        {
            streamingProcessor.StreamingStarted += (sender, e) => SetStreamingState(StreamingStates.Streaming);
            streamingProcessor.StreamingEnded += (sender, e) => SetStreamingState(StreamingStates.Pending);
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public float Volume
        {
            get => _volume;
            set
            {
                // An unchanged value returns early, so VolumeChanged is raised only on a real
                // change.
                if (_volume == value)
                {
                    return;
                }

                _volume = value;
                VolumeChanged?.Invoke(this, new VolumeChangedEventArgs(value));
            }
        }

        public StreamingStates StreamingState { get; private set; } = StreamingStates.Pending;

        public NavigationStates NavigationState { get; private set; } = NavigationStates.Default;

        public VisualStates VisualState { get; private set; } = VisualStates.Pending;

        /// <summary>
        /// Not stored: each read queries Connectivity again, so the value always reflects the
        /// current network.
        /// </summary>
        public ConnectivityStates ConnectivityState
        {
            get
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return ConnectivityStates.Offline;
                }

                // When Wi-Fi is among the active profiles it wins, even if cellular is also
                // active. Any other internet connection counts as mobile data.
                return Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi)
                    ? ConnectivityStates.WiFiInternet
                    : ConnectivityStates.MobileData;
            }
        }

        public void MoveToPage(ITabPage page)
        {
            NavigationState = page.NavigationState;
            UpdateVisualState();
        }

        public void ClearNavigationState()
        {
            NavigationState = NavigationStates.Default;
            UpdateVisualState();
        }

        private void SetStreamingState(StreamingStates state)
        {
            StreamingState = state;
            UpdateVisualState();
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ConnectivityStateChanged?.Invoke(this, new ConnectivityStateEventArgs(ConnectivityState));
        }

        /// <summary>
        /// Both callers funnel through here, so listeners see one ViewStateChanged per effective
        /// change rather than one per input change.
        /// </summary>
        private void UpdateVisualState()
        {
            var state = GetVisualState();
            if (state == VisualState)
            {
                return;
            }

            VisualState = state;
            ViewStateChanged?.Invoke(this, new ViewStateEventArgs(state));
        }

        /// <summary>
        /// Navigation takes precedence over streaming. Editing and Watching map to fixed states
        /// whatever the streaming state is. Profile and every other navigation state split on
        /// streaming: for example, Profile while streaming gives ProfileStreaming, and Default
        /// while not streaming gives Pending.
        /// </summary>
        private VisualStates GetVisualState()
        {
            var streaming = StreamingState == StreamingStates.Streaming;
            switch (NavigationState)
            {
                case NavigationStates.Editing:
                    return VisualStates.Editing;
                case NavigationStates.Profile:
                    return streaming ? VisualStates.ProfileStreaming : VisualStates.ProfilePending;
                case NavigationStates.Watching:
                    return VisualStates.Sharing;
                default:
                    return streaming ? VisualStates.Streaming : VisualStates.Pending;
            }
        }
    }
}
