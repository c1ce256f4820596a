/*
 * One speaker entry: the date label it is grouped under, plus name, image address and session
 * times.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System.Collections.Generic;

    public class SpeakersPageListItemModel
    {
        public string DisplayDate { get; set; }

        public string SpeakerName { get; set; }

        public string SpeakerImageUrl { get; set; }

        public List<SpeakerPageListItemTimeModel> Times { get; set; }
    }
}
