using Ralrevel.Shared.Core.Validation.Rules;

namespace Ralrevel.Shared.Core.Validation.Objects
{
    /// <summary>
    /// Validatable object which must be non empty
    /// </summary>
    public class NonEmptyStringField : BaseValidatableObject<string>
    {
        /// <summary>
        /// Every rule is evaluated, so the order of Rules.Add sets the order of the error messages.
        /// </summary>
        protected override void AssignValidationRules()
        {
            Rules.Add(new EmptyStringRule());
        }
    }

    /// <summary>
    /// Validatable object must be non empty and must be a valid password
    /// </summary>
    public class PasswordValidatableField : BaseValidatableObject<string>
    {
        protected override void AssignValidationRules()
        {
            Rules.Add(new EmptyStringRule());
            // The complexity rule is added after the empty check and runs even when the value is
            // empty.
            Rules.Add(new PasswordComplexityRule());
        }
    }

    /// <summary>
    /// Validatable object must be non empty and must be a valid username
    /// </summary>
    public class UsernameValidatableField : BaseValidatableObject<string>
    {
        protected override void AssignValidationRules()
        {
            Rules.Add(new EmptyStringRule());
            // The username is checked as an email address.
            Rules.Add(new ValidEmailRule());
        }
    }
}
