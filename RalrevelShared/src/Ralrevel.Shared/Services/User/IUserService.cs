/*
 * User session contract covering the current user, token handling, SSO credentials, CRM login,
 * logout, profile updates and password reset, with events for changed user data and logout.
 */
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.User
{
  public interface IUserService
  {
    RalrevelUser CurrentUser { get; }
    Task RefreshToken();
    Task<string> GetToken();
    Task<SsoCredentials> GetSsoCredentials();
    Task<RalrevelUser> GetUserRecord(string id);
    Task<bool> IsAuthenticated();
    Task<LoginResponse> CrmLogin(CrmLoginModel credentials, bool sticky = true);
    Task Logout();
    Task UpdateUserInfo(IAuthenticationCallback callback, RalrevelUser model);
    event EventHandler<UserDataEventArgs> UserDataChangedEvent;
    event EventHandler<LogoutEventArgs> LogoutEvent;
    Task ResetPasswordAsync(IAuthenticationCallback callback, ResetPasswordModel resetPasswordModel);
    Task<string> RedirectUrlWithSso(object sender, string url);
    /// <summary>
    /// One SetToken overload takes raw response headers, each header name mapped to its values; the
    /// other takes the token string itself.
    /// </summary>
    Task SetToken(Dictionary<string, IEnumerable<string>> responseHeaders);
    Task SetToken(string token);
  }
}
