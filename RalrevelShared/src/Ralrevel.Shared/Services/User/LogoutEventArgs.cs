/*
 * Declares a member-less argument type that carries no data at all.
 */
namespace Ralrevel.Shared.Services.User
{
    public class LogoutEventArgs
    {
        public LogoutEventArgs()
        {
        }
    }
}
