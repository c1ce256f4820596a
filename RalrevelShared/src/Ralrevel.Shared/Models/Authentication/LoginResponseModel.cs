/*
 * Login result whose Type is set by the chosen constructor. The single-string constructor stores a
 * FacebookToken and marks Facebook, while the name-and-email and parameterless constructors mark
 * Email.
 */
using Ralrevel.Shared.Core.Authentication.Enums;

namespace Ralrevel.Shared.Models.Authentication
{
    public class LoginResponseModel
    {
        public LoginResponseModel(string facebookToken)
        {
            Type = AuthenticationType.Facebook;
            FacebookToken = facebookToken;
        }
        
        public LoginResponseModel(string firstName, string lastName, string email)
        {
            Type = AuthenticationType.Email;
            
            FirstName = firstName;
            LastName = lastName;
            Email = email;
        }
        
        /// <summary>
        /// The parameterless form leaves all strings null but still reports Email.
        /// </summary>
        public LoginResponseModel()
        {            
            Type = AuthenticationType.Email;
        }
        
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string FacebookToken { get; set; }
        public AuthenticationType Type { get; set; }
    }
}
