/*
 * A speaker's name and mobile profile image, nested in SpeakerItemServiceModel.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    public class SpeakerDetailsServiceModel
    {
        public string Name { get; set; }

        public string MobileProfileImage { get; set; }
    }
}
