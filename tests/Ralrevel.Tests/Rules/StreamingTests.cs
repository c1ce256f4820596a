/*
 * Checks the streaming countdown by swapping Xamarin.Forms' Device.PlatformServices for a stub
 * that keeps the timer callback, so the test fires ticks by hand. Three stream windows are set
 * relative to now: one starting days ahead, one just started and one just ended. After each, the
 * events raised and the application's streaming state are compared. The real platform services are
 * restored in finally.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Services.Streaming.Interface;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class StreamingTests
    {
        private readonly ServerFixture _fixture;

        public StreamingTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Countdown_TicksTheTimeLeft_StartsOnceInsideTheWindow_AndEndsAfterIt()
        {
            var container = _fixture.NewContainer();
            var state = container.Resolve<IApplicationState>();
            var processor = container.Resolve<IStreamingProcessor>();
            var events = new List<string>();
            processor.StreamingTimerTicked += (s, e) => events.Add($"tick {e.Days}d {e.Hours}h {e.Minutes}m");
            processor.StreamingStarted += (s, e) => events.Add("started");
            processor.StreamingEnded += (s, e) => events.Add("ended");
            processor.UpdateStreamTime += (s, e) => events.Add("updated");
            var platform = new Platform();
            var previous = Device.PlatformServices;
            Device.PlatformServices = platform;
            try
            {
                // Window times are built with UtcToCstTime, so the test expects the processor to
                // compare them in that same zone.
                var now = DateTime.UtcNow.UtcToCstTime();
                // Start is 2 days, 3 hours, 10 minutes and 30 seconds ahead, so each tick reports
                // 2d 3h 10m with the seconds dropped. One tick is expected from creating the timer
                // and one from the explicit call.
                processor.CreateStreamingTimer(new LiveStreamCacheModel { StartTime = now.Add(new TimeSpan(2, 3, 10, 30)), EndTime = now.AddDays(3) });
                platform.Timer();
                Assert.Equal(new[] { "tick 2d 3h 10m", "tick 2d 3h 10m" }, events);
                Assert.Equal(StreamingStates.Pending, state.StreamingState);

                events.Clear();
                processor.CreateStreamingTimer(new LiveStreamCacheModel { StartTime = now.AddMinutes(-1), EndTime = now.AddHours(1) });
                // True means the callback asks to keep running. Inside the window, updated and
                // then started are each expected once over the two ticks.
                Assert.True(platform.Timer());
                Assert.Equal(StreamingStates.Streaming, state.StreamingState);
                platform.Timer();
                Assert.Equal(new[] { "updated", "started" }, events);

                events.Clear();
                processor.CreateStreamingTimer(new LiveStreamCacheModel { StartTime = now.AddHours(-2), EndTime = now.AddMinutes(-1) });
                Assert.True(platform.Timer());
                // Once the end has passed, the state returns to Pending, with updated and then
                // ended expected.
                Assert.Equal(StreamingStates.Pending, state.StreamingState);
                platform.Timer();
                Assert.Equal(new[] { "updated", "ended" }, events);
            }
            finally
            {
                Device.PlatformServices = previous;
            }
        }

        // The platform's main thread and timer, driven by the test: one Timer() call is one tick of the timer the app started.
        private sealed class Platform : IPlatformServices
        {
            public Func<bool> Timer { get; private set; }

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action inline, so every tick's work finishes on the test thread before the
            /// next assertion.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            /// <summary>
            /// Only the first callback is kept, so every Timer() call invokes the callback from the
            /// first CreateStreamingTimer, even after later windows are set.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) => Timer = Timer ?? callback;

            public void OpenUriAction(Uri uri)
            {
            }
        }
    }
}
