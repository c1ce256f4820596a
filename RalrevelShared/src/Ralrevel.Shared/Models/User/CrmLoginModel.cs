/*
 * Login credentials for the CRM in one of two forms, either email with password or a Facebook
 * token, each tagged with its AuthenticationType.
 */
namespace Ralrevel.Shared.Models.User
{
    using Core.Authentication.Enums;

    public class CrmLoginModel
    {
        public string Email { get; private set; }

        public string Password { get; private set; }

        public string FacebookToken { get; private set; }

        public AuthenticationType Type { get; private set; }

        /// <summary>
        /// Private so that instances come only from the two factories below. Each factory sets Type
        /// to match the fields it fills and leaves the other form's fields null.
        /// </summary>
        private CrmLoginModel()
        {
        }

        public static CrmLoginModel WithEmail(string email, string password)
        {
            return new CrmLoginModel
            {
                Email = email,
                Password = password,
                Type = AuthenticationType.Email
            };
        }

        public static CrmLoginModel WithFacebook(string facebookToken)
        {
            return new CrmLoginModel
            {
                FacebookToken = facebookToken,
                Type = AuthenticationType.Facebook
            };
        }
    }
}
