/*
 * Cached live stream details under a fixed cache Id: start and end times, URL, and display title
 * and description.
 */
using Ralrevel.Shared.Core.Caching.Models;
using System;

namespace Ralrevel.Shared.Models.Common
{
    public class LiveStreamCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Parse("d3db537a-98b5-46a0-814a-8b3b07d87829");

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
