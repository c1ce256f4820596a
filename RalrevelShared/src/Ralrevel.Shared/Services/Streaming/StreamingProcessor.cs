/*
 * Tracks whether a live stream is on by comparing the current time, converted with UtcToCstTime,
 * with the start and end of a cached model. The first call to CreateStreamingTimer stores the
 * model, runs one tick on the main thread and starts a repeating five-second timer. Later calls
 * only swap the model and raise UpdateStreamTime. Each tick raises StreamingStarted or
 * StreamingEnded only when the state flips, and raises a countdown event while the start is still
 * ahead.
 */
using System;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Services.Streaming.EventArguments;
using Ralrevel.Shared.Services.Streaming.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Services.Streaming
{
    public class StreamingProcessor : IStreamingProcessor
    {
        private LiveStreamCacheModel _model;
        private bool _timerStarted;
        private bool _isStreaming;

        public event EventHandler<StreamingProcessorEventArgs> StreamingTimerTicked;
        public event EventHandler<EventArgs> StreamingStarted;
        public event EventHandler<EventArgs> StreamingEnded;
        public event EventHandler<EventArgs> UpdateStreamTime;

        public void CreateStreamingTimer(LiveStreamCacheModel model)
        {
            // Checks whether a model was already set before overwriting it, so UpdateStreamTime
            // fires for replacements but not for the first model.
            var replaced = _model != null;
            _model = model;
            if (replaced)
            {
                UpdateStreamTime?.Invoke(this, EventArgs.Empty);
            }

            if (_timerStarted)
            {
                return;
            }

            _timerStarted = true;
            Device.BeginInvokeOnMainThread(() => Tick());
            // Tick always returns true, which keeps this timer repeating for the life of the
            // process.
            Device.StartTimer(TimeSpan.FromSeconds(5), Tick);
        }

        public void StreamingStart()
        {
            if (_isStreaming)
            {
                return;
            }

            _isStreaming = true;
            StreamingStarted?.Invoke(this, EventArgs.Empty);
        }

        public void StreamingStop()
        {
            if (!_isStreaming)
            {
                return;
            }

            _isStreaming = false;
            StreamingEnded?.Invoke(this, EventArgs.Empty);
        }

        private bool Tick()
        {
            var model = _model;
            var now = DateTime.UtcNow.UtcToCstTime();
            // Both bounds are inclusive, so the exact start and end instants count as streaming.
            if (now >= model.StartTime && now <= model.EndTime)
            {
                StreamingStart();
            }
            else
            {
                StreamingStop();
            }

            if (now < model.StartTime)
            {
                // For example, a start 1 day, 2 hours, 30 minutes and 45 seconds away gives 1, 2
                // and 30. The seconds are dropped.
                var left = model.StartTime - now;
                StreamingTimerTicked?.Invoke(this, new StreamingProcessorEventArgs(left.Days, left.Hours, left.Minutes));
            }

            return true;
        }
    }
}
