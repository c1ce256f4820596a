/*
 * Turns cached speaker entries into per-date lists for display, keeping only speakers who have a
 * session after the start of the current day.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Extensions;

    public class SpeakersPageModel
    {
        public List<SpeakerPageListModel> Speakers { get; }

        public SpeakersPageModel(SpeakersPageCacheModel cacheModel)
        {
            // With no cache or no entries, Speakers stays null rather than empty.
            if (cacheModel?.Speakers == null)
            {
                return;
            }

            // Midnight of today after UtcToCstTime. A session at 09:00 today passes the filter
            // below; one at 23:00 yesterday fails.
            var cutoffDate = DateTime.UtcNow.UtcToCstTime().Date;
            // Each entry's Times must be non-null. Groups follow the order in which each
            // DisplayDate first appears.
            var grouped = from data in cacheModel.Speakers
                          where data.Times.Any(x => x.DateTime > cutoffDate)
                          group data by data.DisplayDate into g
                          select new
                          {
                              g.Key,
                              Items = g.ToList()
                          };

            Speakers = new List<SpeakerPageListModel>();

            foreach (var keyValue in grouped)
            {
                var speakerListModel = new SpeakerPageListModel
                {
                    Date = keyValue.Key
                };
                speakerListModel.Items.AddRange(keyValue.Items);
                Speakers.Add(speakerListModel);
            }
        }
    }
}
