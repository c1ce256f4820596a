/*
 * Password form model whose ConfirmPassword must match Password when the page validates. Token is
 * not validated.
 */
using Ralrevel.Shared.Core.Validation;
using Ralrevel.Shared.Core.Validation.Attributes;
using Ralrevel.Shared.Core.Validation.Objects;

namespace Ralrevel.Shared.Models.Account
{
    public class CreatePasswordPageModel : ValidatablePageModel
    {        
        public PasswordValidatableField Password { get; set; }
        
        /// <summary>
        /// nameof keeps the compared property name correct if Password is renamed.
        /// </summary>
        [Comparable(nameof(Password), "Passwords don't match")]
        public PasswordValidatableField ConfirmPassword { get; set; }
        public string Token { get; set; }

        public CreatePasswordPageModel()
        {
            Password = new PasswordValidatableField();
            ConfirmPassword = new PasswordValidatableField();
        }
    }
}
