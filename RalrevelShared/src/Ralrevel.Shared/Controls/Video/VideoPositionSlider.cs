/*
 * Xamarin.Forms slider that shows a video's timeline in seconds. Duration sets the slider's
 * Maximum and Position sets its Value. Every Value change, whether it comes from the user dragging
 * or from Position, is written back to Position, which binds two-way by default.
 */
using System;
using Xamarin.Forms;

namespace Ralrevel.Shared.Controls.Video
{
    public class VideoPositionSlider : Slider
    {
        /// <summary>
        /// Math.Max keeps Maximum at least 1, so a zero or sub-second duration still gives a usable
        /// range: TimeSpan.Zero gives Maximum 1, and 90 seconds gives 90.
        /// </summary>
        public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(TimeSpan), typeof(VideoPositionSlider), TimeSpan.Zero,
            propertyChanged: (bindable, oldValue, newValue) => ((VideoPositionSlider)bindable).Maximum = Math.Max(((TimeSpan)newValue).TotalSeconds, 1));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPositionSlider), TimeSpan.Zero, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((VideoPositionSlider)bindable).Value = ((TimeSpan)newValue).TotalSeconds);

        public VideoPositionSlider()
        {
            // Value is in seconds, so dragging to 42.5 makes Position 00:00:42.5.
            ValueChanged += (sender, e) => Position = TimeSpan.FromSeconds(e.NewValue);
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
    }
}
