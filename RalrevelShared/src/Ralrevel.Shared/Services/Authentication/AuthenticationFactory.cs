/*
 * Maps an authentication type to its service. Email returns the instance injected at construction.
 * Facebook is resolved from the lifetime scope on each call. Any other value throws
 * ArgumentOutOfRangeException.
 */
using System;
using Autofac;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Authentication.Facebook;

namespace Ralrevel.Shared.Services.Authentication
{
    public class AuthenticationFactory : IAuthenticationFactory
    {
        private readonly IEmailAuthentication _emailAuthentication;
        private readonly ILifetimeScope _scope;

        public AuthenticationFactory(IEmailAuthentication emailAuthentication, ILifetimeScope scope)
        {
            _emailAuthentication = emailAuthentication;
            _scope = scope;
        }

        public IAuthenticationService Get(AuthenticationType type)
        {
            switch (type)
            {
                case AuthenticationType.Email:
                    return _emailAuthentication;
                case AuthenticationType.Facebook:
                    // This is resolved at call time rather than injected, so the Facebook service
                    // is only looked up when that type is requested.
                    return _scope.Resolve<IFacebookAuthentication>();
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
