/*
 * Sign-up request data. The arguments come as first name, last name and username, and the third
 * argument, the username, is stored as Email.
 */
namespace Ralrevel.Shared.Models.Authentication
{
    public class RegistrationModel
    {
        public RegistrationModel(string firstNameValue, string lastNameValue, string usernameValue)
        {
            Email = usernameValue;
            FirstName = firstNameValue;
            LastName = lastNameValue;
        }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
