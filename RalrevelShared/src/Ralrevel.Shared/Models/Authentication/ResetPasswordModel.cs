/*
 * Password change request. The constructor takes the new password before the old one, then the
 * send-email flag.
 */
namespace Ralrevel.Shared.Models.Authentication
{
    public class ResetPasswordModel
    {
        public string OldPassword;
        public string Password;
        public bool SendEmail;
        
        public ResetPasswordModel(string password, string old, bool sendEmail)
        {
            Password = password;
            OldPassword = old;
            SendEmail = sendEmail;
        }
    }
}
