/*
 * One list a user may belong to: its name, title, organization and the user's subscription flag.
 */
namespace Ralrevel.Shared.Models.User
{
    public class UserSubscription
    {
        public string ListName { get; set; }

        public bool IsSubscribed { get; set; }

        public string ListTitle { get; set; }

        public string Organization { get; set; }
    }
}
