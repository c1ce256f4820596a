/*
 * One speaker slot: its UTC start time, the speaker's details and a display name.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System;

    public class SpeakerItemServiceModel
    {
        public DateTime StartTimeUtc { get; set; }

        public SpeakerDetailsServiceModel Speaker { get; set; }

        public string DisplayName { get; set; }
    }
}
