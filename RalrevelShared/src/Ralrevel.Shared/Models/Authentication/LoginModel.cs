/*
 * Login request data copied from the form: username, password and the remember-me flag, passed in
 * that order.
 */
namespace Ralrevel.Shared.Models.Authentication
{
    public class LoginModel
    {
        public LoginModel(string modelUsername, string modelPassword, bool rememberMe)
        {
            Username = modelUsername;
            Password = modelPassword;
            RememberMe = rememberMe;
        }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }
}
