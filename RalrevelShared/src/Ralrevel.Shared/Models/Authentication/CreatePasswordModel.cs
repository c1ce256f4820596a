/*
 * Carries a new password with its token. The constructor takes the password first, then the token.
 */
namespace Ralrevel.Shared.Models.Authentication
{
    public class CreatePasswordModel
    {
        public string Token;
        public string Password;
        
        public CreatePasswordModel(string password, string token)
        {
            Password = password;
            Token = token;
        }
    }
}
