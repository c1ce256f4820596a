/*
 * Holds counter values for days, hours and minutes, which FeaturedPageModel inherits.
 */
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Models.Common
{
    public class StreamingCounterPageModel
    {
        public int CounterDays { get; set; }
        public int CounterHours { get; set; }
        public int CounterMinutes { get; set; }
    }
}
