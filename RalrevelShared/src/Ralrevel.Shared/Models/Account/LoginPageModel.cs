/*
 * Login form model. Username must be a non-empty valid email, Password need only be non-empty, and
 * RememberMe defaults to true and is never validated.
 */
using Ralrevel.Shared.Core.Validation;
using Ralrevel.Shared.Core.Validation.Objects;

namespace Ralrevel.Shared.Models.Account
{
    public class LoginPageModel : ValidatablePageModel
    {
        public UsernameValidatableField Username { get; set; }
        public NonEmptyStringField Password { get; set; }        
        public bool RememberMe { get; set; }
        
        public LoginPageModel()
        {
            Username = new UsernameValidatableField();
            Password = new NonEmptyStringField();
            RememberMe = true;
        }        
    }
}
