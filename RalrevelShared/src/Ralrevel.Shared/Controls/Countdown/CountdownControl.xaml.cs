/*
 * Shows a days, hours and minutes countdown that is driven by timer ticks from a streaming
 * processor, and is visible only while the application's streaming state is Pending. The
 * constructor resolves the processor and state from the app container and binds three labels to
 * this control's properties. OnParentSet subscribes to the processor's events when the control is
 * attached and unsubscribes when it is detached. Ticks copy the values and reveal the control, a
 * stream start hides it and stops the ticks, and a stream end subscribes to ticks again.
 */
using System;

using Autofac;

using Ralrevel.Shared.Core.ApplicationState;
using States = Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Services.Streaming.EventArguments;
using Ralrevel.Shared.Services.Streaming.Interface;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.Countdown
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountdownControl : ContentView
    {
        private readonly IStreamingProcessor _streamingProcessor;
        private readonly IApplicationState _applicationState;
        private int _days;
        private int _hours;
        private int _minutes;

        public CountdownControl()
        {
            InitializeComponent();
            // The control starts hidden, so nothing shows before a tick reports a pending
            // countdown.
            IsVisible = false;

            _streamingProcessor = App.Container.Resolve<IStreamingProcessor>();
            _applicationState = App.Container.Resolve<IApplicationState>();

            daysLabel.SetBinding(Label.TextProperty, new Binding("Days", source: this));
            hoursLabel.SetBinding(Label.TextProperty, new Binding("Hours", source: this));
            minutesLabel.SetBinding(Label.TextProperty, new Binding("Minutes", source: this));
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent != null)
            {
                // Removing each handler before adding it keeps a single subscription when the
                // control is reparented more than once.
                _streamingProcessor.StreamingStarted -= StreamingStarted;
                _streamingProcessor.StreamingStarted += StreamingStarted;
                _streamingProcessor.StreamingEnded -= StreamEnded;
                _streamingProcessor.StreamingEnded += StreamEnded;

                // Ticks are wired here only while streaming is pending; in other states
                // StreamEnded adds them later.
                if (_applicationState.StreamingState == States.StreamingStates.Pending)
                {
                    _streamingProcessor.StreamingTimerTicked -= StreamingTimerTicked;
                    _streamingProcessor.StreamingTimerTicked += StreamingTimerTicked;
                }

                return;
            }

            _streamingProcessor.StreamingStarted -= StreamingStarted;
            _streamingProcessor.StreamingEnded -= StreamEnded;
            _streamingProcessor.StreamingTimerTicked -= StreamingTimerTicked;
        }

        public int Days
        {
            get => _days;
            private set
            {
                _days = value;
                // Raising the change notification refreshes the label that the constructor bound
                // to this property.
                OnPropertyChanged();
            }
        }

        public int Hours
        {
            get => _hours;
            private set
            {
                _hours = value;
                OnPropertyChanged();
            }
        }

        public int Minutes
        {
            get => _minutes;
            private set
            {
                _minutes = value;
                OnPropertyChanged();
            }
        }

        private void StreamingTimerTicked(object sender, StreamingProcessorEventArgs e)
        {
            Days = e.Days;
            Hours = e.Hours;
            Minutes = e.Minutes;

            // A tick with any negative part, such as Minutes -1, leaves the control hidden, and
            // the IsVisible check stops repeated reveals from being posted.
            if (Days >= 0 && Hours >= 0 && Minutes >= 0 && _applicationState.StreamingState == States.StreamingStates.Pending && IsVisible == false)
            {
                Device.BeginInvokeOnMainThread(() => IsVisible = true);
            }
        }

        private void StreamingStarted(object sender, EventArgs e)
        {
            // Dropping the tick handler keeps later ticks from showing the countdown again while
            // the stream runs.
            _streamingProcessor.StreamingTimerTicked -= StreamingTimerTicked;

            Device.BeginInvokeOnMainThread(() => IsVisible = false);
        }

        private void StreamEnded(object sender, EventArgs e)
        {
            // The control stays hidden until a tick arrives while the state is Pending.
            _streamingProcessor.StreamingTimerTicked += StreamingTimerTicked;
        }
    }
}
