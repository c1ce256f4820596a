/*
 * Returns the authentication service for a given login method, Facebook or email.
 */
using Ralrevel.Shared.Core.Authentication.Enums;

namespace Ralrevel.Shared.Core.Authentication.Interface
{
    public interface IAuthenticationFactory
    {
        IAuthenticationService Get(AuthenticationType type);
    }
}
