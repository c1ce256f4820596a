/*
 * Raised when a Comparable attribute names no property of the page model.
 */
using System;

namespace Ralrevel.Shared.Core.Exceptions
{
    public class InvalidComparableAttributeException : Exception
    {
        public InvalidComparableAttributeException() : base("The Comparable attribute names no property of the page model.")
        {
        }
    }
}
