/*
 * Receives the outcome of a login attempt: success with a response model, error with an
 * AuthenticationException, or cancellation, each tagged with the login method used.
 */
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;

namespace Ralrevel.Shared.Core.Authentication.Interface
{
    public interface IAuthenticationCallback
    {
        void OnLoginSuccess(LoginResponseModel model, AuthenticationType type);

        void OnLoginError(AuthenticationException exception, AuthenticationType type);

        void OnLoginCanceled(AuthenticationType type);
    }
}
