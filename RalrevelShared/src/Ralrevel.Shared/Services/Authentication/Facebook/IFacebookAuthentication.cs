/*
 * An interface that adds no members to IAuthenticationService, so the Facebook service can be
 * registered and resolved by its own type.
 */
using Ralrevel.Shared.Core.Authentication.Interface;

namespace Ralrevel.Shared.Services.Authentication.Facebook
{
    public interface IFacebookAuthentication : IAuthenticationService
    {
    }
}
