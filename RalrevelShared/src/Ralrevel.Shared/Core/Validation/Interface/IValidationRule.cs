/*
 * A rule checking a validatable object, with the message to show when it fails.
 */
namespace Ralrevel.Shared.Core.Validation.Interface
{
    public interface IValidationRule<T>
    {
        string ErrorMessage { get; }

        bool Check(IValidatableObject<T> validatableObject);
    }
}
