/*
 * Shared constants: an email pattern and the request paths and token header name used to call the
 * CRM API.
 */
namespace Ralrevel.Shared.Core.API
{
    public static class ConstConfig
    {
        public const string EmailRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public static class Crm
        {
            /// <summary>
            /// Name of the HTTP header that carries the CRM token.
            /// </summary>
            public const string TokenHeader = "X-Crm-Token";
            public const string CrmAppToken = "/token";
            public const string CrmLogin = "/contact/login";
            public const string CrmFacebookLogin = "/contact/login/facebook";
            public const string CrmContact = "/contact";
            public const string CrmRegister = "/contact/register";
            public const string CrmPasswordToken = "/contact/passwordtoken";
            public const string CrmResetPassword = "/contact/password";
            public const string CrmSsoToken = "/contact/ssotoken";
            public const string CrmContactSubscription = "/contact/subscription";
            public const string CrmContactSubscriptions = "/contact/subscriptions";
            public const string CrmGetProduct = "/product";
            public const string CrmProductImage = "product/image";
            public const string CrmCountries = "/metadata/countries";
            public const string CrmStates = "/metadata/states";
        }
    }
}
