/*
 * A speaker's name paired with the titled times at which they appear.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System.Collections.Generic;

    public class SpeakersPageItemModel
    {
        public string SpeakerName { get; set; }

        public List<SpeakerPageItemTimeModel> Times { get; set; }
    }
}
