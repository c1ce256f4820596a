/*
 * Exception that carries an authentication failure type alongside its message.
 */
using System;
using Ralrevel.Shared.Core.Authentication.Enums;

namespace Ralrevel.Shared.Core.Exceptions
{
    public class AuthenticationException : Exception
    {
        /// <summary>
        /// Without a message, the type's enum name becomes the message.
        /// </summary>
        public AuthenticationException(AuthenticationExceptionType type) : this(type, type.ToString())
        {
        }

        public AuthenticationException(AuthenticationExceptionType type, string message) : base(message)
        {
            ExceptionType = type;
        }

        /// <summary>
        /// A message-only exception is typed as Unknown.
        /// </summary>
        public AuthenticationException(string message) : this(AuthenticationExceptionType.Unknown, message)
        {
        }

        public AuthenticationExceptionType ExceptionType { get; }
    }
}
