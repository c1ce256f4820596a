/*
 * Timer-driven live-stream contract: CreateStreamingTimer sets up a timer from a
 * LiveStreamCacheModel, and listeners follow ticks, start, end and stream-time updates through
 * events.
 */
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Services.Streaming.EventArguments;
using System;

namespace Ralrevel.Shared.Services.Streaming.Interface
{
  public interface IStreamingProcessor
  {
    void CreateStreamingTimer(LiveStreamCacheModel model);
    event EventHandler<StreamingProcessorEventArgs> StreamingTimerTicked;
    event EventHandler<EventArgs> StreamingStarted;
    event EventHandler<EventArgs> StreamingEnded;
    event EventHandler<EventArgs> UpdateStreamTime;

    void StreamingStart();
    void StreamingStop();
  }
}
