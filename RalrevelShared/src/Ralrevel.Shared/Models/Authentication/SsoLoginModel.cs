/*
 * Holds either SSO credentials or the exception that prevented getting them, and builds the
 * sign-in endpoint from them.
 */
using System;
using System.Web;

namespace Ralrevel.Shared.Models.Authentication
{
    public class SsoCredentials
    {
        public string Email { get; }
        public string SsoToken { get; }
        
        private string UrlEncode(string input)
        {
            return HttpUtility.UrlEncode(input);
        }

        public string GetSsoEndpoint(string returnUrl)
        {
            if (IsSuccess)
            {
                return $"/lwc/mobile/sso?email={UrlEncode(Email)}&token={UrlEncode(SsoToken)}&returnUrl={UrlEncode(returnUrl)}";
            }
            else
            {
                return returnUrl;
            }
        }

        public SsoCredentials(string email, string ssoToken)
        {
            this.Email = email;
            this.SsoToken = ssoToken;
        }
        
        public SsoCredentials(Exception exception)
        {
            this.Exception = exception;
        }
        
        /// <summary>
        /// Success depends only on SsoToken being non-null, so the credentials constructor given a
        /// null token also counts as failure.
        /// </summary>
        public bool IsSuccess => this.SsoToken != null;

        public Exception Exception { get; }
        public string ErrorMessage => Exception?.Message;
    }
}
