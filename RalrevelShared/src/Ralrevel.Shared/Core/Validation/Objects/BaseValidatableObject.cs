using System.Collections.Generic;
using System.Linq;
using Ralrevel.Shared.Core.Validation.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Validation.Objects
{
    /// <summary>
    /// Class representing a object which should be validated
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseValidatableObject<T> : BindableObject, IValidatableObject<T>
    {
        #region private attributes

        
    private T _value;
        
    private List<string> _errors;

        #endregion
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// Is the object valid according the configured rules
        /// </summary>
        public bool IsValid => !this.Errors.Any();

        /// <summary>
        /// A collection of errors which occured while evaluating the validation rules
        /// </summary>
        public List<string> Errors 
        { 
            // IsValid is derived from Errors, so replacing the list must also notify IsValid.
            get => _errors;
            set 
            { 
                _errors = value; 
                OnPropertyChanged(nameof(Errors));
                OnPropertyChanged(nameof(IsValid));
            } 
        }

        /// <summary>
        /// A collection of validation rules which should apply to the object
        /// </summary>
        protected List<IValidationRule<T>> Rules;

        /// <summary>
        /// This method is used to fill the Rules collection with validation rules.
        /// This method is invoked in the Validate method, so the rules are assigned just before validation is performed
        /// </summary>
        protected abstract void AssignValidationRules();

        /// <summary>
        /// Constructor of the validatable object
        /// </summary>
        protected BaseValidatableObject()
        {
            Errors = new List<string>();
            Rules = new List<IValidationRule<T>>();
        }

        /// <summary>
        /// Clears the all the errors (basically resets the validation)
        /// </summary>
        public void ResetValidation()
        {
            // Clears in place without going through the setter, so no PropertyChanged is raised
            // for Errors or IsValid.
            Errors.Clear();
        }

        /// <summary>
        /// Checks whether the object passes all rules defined in the AssignValidationRules method
        /// </summary>
        public bool Validate()
        {
            // Rules are rebuilt on every call so that repeated validation does not add duplicate
            // rules.
            Rules.Clear();
            this.AssignValidationRules();
            
            // Earlier errors are kept. For example, two Validate calls with one failing rule leave
            // two entries unless ResetValidation runs in between.
            var errors = Errors;

            // Every rule is checked, not only up to the first failure, so messages appear in the
            // order the rules were added.
            errors.AddRange(this.Rules.Where(r => !r.Check(this)).Select(r => r.ErrorMessage));

            // Assigning a new copy through the setter raises the change notifications for Errors
            // and IsValid.
            Errors = errors.ToList();

            return IsValid;
        }

        /// <summary>
        /// Make a comparison against another validatableObject
        /// Mostly used to compare if the entered password and confirm password match
        /// </summary>
        public bool Compare(IValidatableObject<T> comparableObject, string error)
        {
            // A null Value always counts as a match. Otherwise Equals decides, and the other
            // object's Value may be null.
            if (this.Value == null || this.Value.Equals(comparableObject.Value))
            {
                return true;
            }
            else
            {
                // The message is appended and the list reassigned so that bindings see the change.
                var errors = Errors;
                errors.Add(error);
                Errors = errors.ToList();
                return false;
            }
        }
    } 
}
