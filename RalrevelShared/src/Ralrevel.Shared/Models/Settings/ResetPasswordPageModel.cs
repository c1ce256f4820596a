/*
 * Form model for changing a password: the new and confirming entries use the password field type,
 * while the current password only has to be non-empty.
 */
namespace Ralrevel.Shared.Models.Settings
{
    using Core.Validation;
    using Core.Validation.Attributes;
    using Core.Validation.Objects;

    public class ResetPasswordPageModel : ValidatablePageModel
    {
        public ResetPasswordPageModel()
        {
            NewPassword = new PasswordValidatableField();
            CurrentPassword = new NonEmptyStringField();
            ConfirmPassword = new PasswordValidatableField();
        }

        public PasswordValidatableField NewPassword { get; set; }

        public NonEmptyStringField CurrentPassword { get; set; }

        /// <summary>
        /// The attribute ties this field to NewPassword and carries the message for when the two
        /// differ.
        /// </summary>
        [Comparable(nameof(NewPassword), "Passwords don't match")]
        public PasswordValidatableField ConfirmPassword { get; set; }
    }
}
