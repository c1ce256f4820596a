/*
 * Raised when the local cache is not valid.
 */
using System;

namespace Ralrevel.Shared.Core.Exceptions
{
    public class InvalidCacheException : Exception
    {
        public InvalidCacheException() : base("The local cache is not valid.")
        {
        }
    }
}
