/*
 * A titled point in time, listed under SpeakersPageItemModel.Times.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System;

    public class SpeakerPageItemTimeModel
    {
        public DateTime DateTime { get; set; }

        public string Title { get; set; }
    }
}
