/*
 * A titled session time that also renders itself as text.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System;

    public class SpeakerPageListItemTimeModel
    {
        public DateTime DateTime { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Uses a 12-hour clock and the current culture's designator, so 14:05 gives 02:05 followed
        /// by the PM designator.
        /// </summary>
        public string Time => DateTime.ToString("hh:mm tt");
    }
}
