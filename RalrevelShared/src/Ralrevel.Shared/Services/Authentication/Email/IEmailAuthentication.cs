/*
 * Email-based authentication extending IAuthenticationService: registering, creating a password
 * and requesting a forgotten password, each reporting its outcome through a callback rather than a
 * return value.
 */
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Models.Authentication;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Authentication.Email
{
  public interface IEmailAuthentication : IAuthenticationService
  {
    Task RegisterAccount(IAuthenticationCallback callback, RegistrationModel model);

    Task CreatePassword(IAuthenticationCallback callback, CreatePasswordModel model);

    Task ForgottenPassword(IAuthenticationCallback callback, string email);
  }
}
