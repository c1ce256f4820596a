/*
 * A list of speaker entries that also carries the date they share.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System.Collections.Generic;

    public class SpeakerPageListModel : List<SpeakersPageListItemModel>
    {
        public string Date { get; set; }

        /// <summary>
        /// Returns this same list, so adding to Items adds to the model itself.
        /// </summary>
        public List<SpeakersPageListItemModel> Items => this;
    }
}
