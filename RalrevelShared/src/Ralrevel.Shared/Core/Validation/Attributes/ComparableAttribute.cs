/*
 * Attribute that stores the name of a sibling property and a mismatch message.
 * ValidatablePageModel reads them as constructor arguments in exactly this order.
 */
using System;
using Ralrevel.Shared.Core.Validation.Interface;

namespace Ralrevel.Shared.Core.Validation.Attributes
{
    /// <summary>
    /// Implementation of the ICompareAttribute which compares 2 validatableObjects together
    /// </summary>
    public class ComparableAttribute : Attribute, ICompareAttribute
    {
        public string CompareToProperty { get; }
        public string ErrorMessage { get; }
        
        public ComparableAttribute(string compareToProperty, string error)
        {
            this.CompareToProperty = compareToProperty;
            this.ErrorMessage = error;
        }
    }
}
