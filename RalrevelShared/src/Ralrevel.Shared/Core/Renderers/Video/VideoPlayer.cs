/*
 * A cross-platform video view whose state lives in bindable properties that a platform renderer
 * can read and write. Play, Pause and Stop change Status and then raise StatusChanged. Play with a
 * start point and Stop set Position first, so listeners see the new position along with the new
 * status. Any change to Duration or Position recomputes TimeToEnd, which only this class can set.
 */
using System;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Renderers.Video
{
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoPlayer));
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer));
        /// <summary>
        /// Transport controls are enabled by default, while AutoPlay defaults to false.
        /// </summary>
        public static readonly BindableProperty AreTransportControlsEnabledProperty = BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.Stopped);
        /// <summary>
        /// Both Duration and Position recompute TimeToEnd when they change. For example, a Duration
        /// of 10:00 and a Position of 3:30 give a TimeToEnd of 6:30.
        /// </summary>
        public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero, propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).UpdateTimeToEnd());
        /// <summary>
        /// Position is two-way, so position updates written to the view flow back to its bindings.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).UpdateTimeToEnd());
        public static readonly BindableProperty TimeToEndProperty = BindableProperty.Create(nameof(TimeToEnd), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);
        /// <summary>
        /// Volume starts at full (1f) and is two-way like Position.
        /// </summary>
        public static readonly BindableProperty VolumeProperty = BindableProperty.Create(nameof(Volume), typeof(float), typeof(VideoPlayer), 1f, BindingMode.TwoWay);

        public event EventHandler StatusChanged;

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool AreTransportControlsEnabled
        {
            get => (bool)GetValue(AreTransportControlsEnabledProperty);
            set => SetValue(AreTransportControlsEnabledProperty, value);
        }

        public VideoStatus Status
        {
            get => (VideoStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public TimeSpan Duration
        {
            get => (TimeSpan)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public TimeSpan Position
        {
            get => (TimeSpan)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public TimeSpan TimeToEnd
        {
            get => (TimeSpan)GetValue(TimeToEndProperty);
            private set => SetValue(TimeToEndProperty, value);
        }

        public float Volume
        {
            get => (float)GetValue(VolumeProperty);
            set => SetValue(VolumeProperty, value);
        }

        /// <summary>
        /// A plain flag with no bindable property behind it, so changing it notifies no bindings.
        /// </summary>
        public bool Disappeared { get; set; }

        public void Play()
        {
            SetStatus(VideoStatus.Playing);
        }

        public void Play(TimeSpan fromPosition)
        {
            Position = fromPosition;
            SetStatus(VideoStatus.Playing);
        }

        public void Pause()
        {
            SetStatus(VideoStatus.Paused);
        }

        public void Stop()
        {
            Position = TimeSpan.Zero;
            SetStatus(VideoStatus.Stopped);
        }

        /// <summary>
        /// Status is assigned before the event fires, so handlers read the new value. The event
        /// fires even when the status did not change.
        /// </summary>
        private void SetStatus(VideoStatus status)
        {
            Status = status;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateTimeToEnd()
        {
            // The result is not clamped, so a Position past Duration gives a negative TimeToEnd.
            TimeToEnd = Duration - Position;
        }
    }
}
