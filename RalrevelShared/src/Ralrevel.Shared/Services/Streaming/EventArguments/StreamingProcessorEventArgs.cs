/*
 * Event data for the countdown to a stream's start, carrying the time remaining as whole days,
 * hours and minutes.
 */
using System;

namespace Ralrevel.Shared.Services.Streaming.EventArguments
{
    public class StreamingProcessorEventArgs : EventArgs
    {
        public int Days { get; private set; }
        public int Hours { get; private set; }
        public int Minutes { get; private set; }

        public StreamingProcessorEventArgs(int days, int hours, int minutes)
        {
            Days = days;
            Hours = hours;
            Minutes = minutes;
        }
    }
}
