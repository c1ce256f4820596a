/*
 * Form model with a single email field that must be non-empty and a valid email.
 */
using Ralrevel.Shared.Core.Validation;
using Ralrevel.Shared.Core.Validation.Objects;

namespace Ralrevel.Shared.Models.Account
{
    public class ForgotPasswordPageModel : ValidatablePageModel
    {
        public UsernameValidatableField Email { get; set; }

        public ForgotPasswordPageModel()
        {
            Email = new UsernameValidatableField();
        }
    }
}
