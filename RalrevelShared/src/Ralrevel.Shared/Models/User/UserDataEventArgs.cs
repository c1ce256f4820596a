/*
 * Carries a user's first name, last name and email, taken either from separate values or from a
 * RalrevelUser.
 */
namespace Ralrevel.Shared.Models.User
{
    public class UserDataEventArgs
    {
        public UserDataEventArgs(string firstName, string lastName, string email)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
        }

        /// <summary>
        /// The user must not be null. Only the name and email fields are taken, not the token, id
        /// or address.
        /// </summary>
        public UserDataEventArgs(RalrevelUser ralrevelUser)
        {
            FirstName = ralrevelUser.FirstName;
            LastName = ralrevelUser.LastName;
            Email = ralrevelUser.Email;
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }
    }
}
