/*
 * Validates a page model by reflection. Every public property whose type implements
 * IValidatableObject<> is reset, compared to another property when ComparableAttribute names one,
 * and then validated. Results are combined with a logical AND, so one failing field makes the
 * whole page invalid.
 */
using System.Linq;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.Validation.Attributes;
using Ralrevel.Shared.Core.Validation.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Validation
{
    /// <summary>
    /// Class representing a Page which contains fields to validate
    /// </summary>
    public class ValidatablePageModel : BindableObject, IValidatablePage
    {
        /// <summary>
        /// Checks whether all validatable fields of the page pass their validation rules
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;
            var properties = this.GetType().GetProperties();

            foreach (var propInfo in properties)
            {
                // Properties of other types, such as plain strings or bools, are skipped.
                if (propInfo.PropertyType.GetInterfaces().Any(x =>
                    x.IsGenericType &&
                    x.GetGenericTypeDefinition() == typeof(IValidatableObject<>)))
                {
                    // ResetValidation runs first because Compare and Validate append to the
                    // existing Errors list. Without it, messages from earlier runs would pile up.
                    var validatableField = propInfo.GetValue(this);
                    
                    // Invoke ResetValidation on object to reset the Errors collection
                    propInfo.PropertyType.GetMethod("ResetValidation")?.Invoke(validatableField, null);

                    // check attribute and compare value
                    var compareAttribute = propInfo.GetCustomAttributesData()
                        .FirstOrDefault(a => a.AttributeType == typeof(ComparableAttribute));
                    
                    if (compareAttribute != null)
                    {
                        // Argument 0 is the property name and argument 1 is the error message,
                        // matching the ComparableAttribute constructor order.
                        var comparableName = compareAttribute.ConstructorArguments[0].Value.ToString();

                        var comparableInfo = properties
                            .FirstOrDefault(p => p.Name == comparableName);

                        if (comparableInfo == null)
                        {
                            // A ComparableAttribute that names a property missing from this page
                            // model is treated as a configuration error.
                            throw new InvalidComparableAttributeException();
                        }

                        var comparableValue = comparableInfo.GetValue(this);
                        // Compare passes when this field's Value is null or equals the other
                        // field's Value. For example, ConfirmPassword abc12345! against Password
                        // abc12345? adds the mismatch message and yields false.
                        var result = propInfo.PropertyType
                            .GetMethod("Compare")?
                            .Invoke(validatableField, new[] {comparableValue, compareAttribute.ConstructorArguments[1].Value});

                        if (result is bool value)
                        {
                            // Using &= instead of returning early keeps every remaining field
                            // validated, so all of them show their errors.
                            isValid &= value;                                
                        }
                    }
                    
                    // Invoke Validate on object
                    var validateResult = propInfo.PropertyType.GetMethod("Validate")?.Invoke(validatableField, null);

                    if (validateResult is bool b)
                    {
                        isValid &= b;                                
                    }
                }
            }

            return isValid;
        }
    }
}
