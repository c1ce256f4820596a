/*
 * Result of a login: either a user or the exception that stopped it.
 */
namespace Ralrevel.Shared.Models.User
{
    using System;

    public class LoginResponse
    {
        public LoginResponse(RalrevelUser user)
        {
            User = user;
            Exception = null;
        }

        public LoginResponse(Exception exception)
        {
            User = null;
            Exception = exception;
        }

        public RalrevelUser User { get; private set; }

        /// <summary>
        /// Success depends only on User, so a response built from a null user reads as failed, with
        /// a null ErrorMessage.
        /// </summary>
        public bool IsSuccess => User != null;

        public string ErrorMessage => Exception?.Message;

        public Exception Exception { get; private set; }
    }
}
