/*
 * Defines validation rules that each check one IValidatableObject value and report a message from
 * the cached ValidationMessageCacheModel when the check fails. BaseValidatableObject builds new
 * rule instances on every Validate call, so each construction resolves the message model again.
 */
using Ralrevel.Shared.Core.Validation.Interface;

namespace Ralrevel.Shared.Core.Validation.Rules
{
    using Autofac;
    using API;
    using Caching;
    using Caching.Interface;
    using Models.Common;

    /// <summary>
    /// Base class for a validation rule
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseValidationRule<T> : IValidationRule<T>
    {
        protected ValidationMessageCacheModel Messages;

        protected BaseValidationRule()
        {
            // Requires App.Container to be built before any rule is constructed.
            Messages = App.Container.Resolve<ICacheStrategy>().GetModel<ValidationMessageCacheModel>();
        }
        
        /// <summary>
        /// If the rule fails for some reason, this message will be appended to the list of validation errors
        /// </summary>
        public abstract string ErrorMessage { get; }

        /// <summary>
        /// Evaluates whether the validation rule passes or fails
        /// </summary>
        public abstract bool Check(IValidatableObject<T> validatableObject);
    }
    
    public class EmptyStringRule : BaseValidationRule<string>
    {
        public override string ErrorMessage => Messages.EmptyStringError;
        
        /// <summary>
        /// A null object, a null value and an empty string all fail, while whitespace such as a
        /// single space passes.
        /// </summary>
        public override bool Check(IValidatableObject<string> validatableObject) =>
            !string.IsNullOrEmpty(validatableObject?.Value);
    }

    public class PasswordComplexityRule : BaseValidationRule<string>
    {
        public override string ErrorMessage => Messages.PasswordValidationError;

        public override bool Check(IValidatableObject<string> validatableObject)
        {
            // Needs at least one digit, at least one character that is not a letter or digit, and
            // eight or more characters in all. For example, abcdef1! passes and abcdefg1 fails for
            // lacking a symbol.
            return validatableObject.Value != null &&
                   System.Text.RegularExpressions.Regex.Match(validatableObject.Value, "^(?=.*\\d)(?=.*[^\\da-zA-Z]).{8,}$",
                       System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success;
        }
    }

    public class ValidEmailRule : BaseValidationRule<string>
    {
        public override string ErrorMessage => Messages.InvalidEmailAddressError;
        
        public override bool Check(IValidatableObject<string> validatableObject)
        {
            // A null value fails before the pattern is tried.
            return validatableObject.Value != null &&
                   System.Text.RegularExpressions.Regex.Match(validatableObject.Value, ConstConfig.EmailRegex,
                       System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success;
        }
    }
}
