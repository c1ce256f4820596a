/*
 * Implements email-based account flows against the CRM API: registration, password creation,
 * forgotten-password requests and login. Each outcome goes to an IAuthenticationCallback rather
 * than being returned. The three Task methods throw AuthenticationException on a missing model or
 * email, but every other failure, including being offline, reaches the caller only through
 * OnLoginError. RegisterAccount and CreatePassword clear the session with IUserService.Logout
 * before fetching a token, while ForgottenPassword fetches one directly. All three store the
 * response headers through SetToken on success, and Login hands credential checking to
 * IUserService.CrmLogin.
 */
using Ralrevel.Shared.Core.API;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.API;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.User;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Authentication.Email
{
    public class EmailAuthentication : IEmailAuthentication, IAuthenticationService
    {
        private readonly IApiService<JObject> _apiService;
        private readonly IApplicationState _applicationState;
        private readonly IConfigurationService _config;
        private readonly IUserService _userService;

        public EmailAuthentication(
            IApplicationState applicationState,
            IApiService<JObject> apiService,
            IConfigurationService config,
            IUserService userService)
        {
            _applicationState = applicationState;
            _apiService = apiService;
            _config = config;
            _userService = userService;
        }

        public void Logout()
        {

        }

        /// <summary>
        /// Posts a Contact object (email, first and last name) together with the URL the
        /// password-setup link should lead to. On success it reports a LoginResponseModel built
        /// from the submitted names and email.
        /// </summary>
        public async Task RegisterAccount(IAuthenticationCallback callback, RegistrationModel model)
        {
            if (model == null)
            {
                throw new AuthenticationException(AuthenticationExceptionType.EmptyModel);
            }

            // Only the Offline state is checked; any other connectivity state goes ahead with the
            // request.
            if (_applicationState.ConnectivityState != ConnectivityStates.Offline)
            {
                var jsonContact = new JObject(
                        new JProperty("PrimaryEmailAddress", model.Email),
                        new JProperty("FirstName", model.FirstName),
                        new JProperty("LastName", model.LastName)
                    );

                // TargetUrl is SitecoreEndpoint followed by CreatePassword, which begins with a
                // slash. That gives the same set-password address that ApplicationLinkingService
                // registers as an app link.
                var contact = new JObject(
                    new JProperty("Contact", jsonContact),
                    new JProperty("TargetUrl", $"{_config.SitecoreEndpoint}{_config.CreatePassword}")
                );

                // Logout runs before GetToken, so the request carries whatever token GetToken
                // yields once the current session has been cleared.
                await _userService.Logout();
                var token = await _userService.GetToken();

                var response =
                    await _apiService.PostRequest(ConstConfig.Crm.CrmRegister, contact, token);

                if (response.IsSuccessful)
                {
                    // The headers are stored before OnLoginSuccess is called, so code reacting to
                    // the callback runs after SetToken has completed.
                    await _userService.SetToken(response.Headers);

                    callback.OnLoginSuccess(new LoginResponseModel(model.FirstName, model.LastName, model.Email), AuthenticationType.Email);
                }
                else
                {
                    // With no Content the message is an empty string. With Content lacking an
                    // ExceptionMessage property, the JObject indexer yields null and so does the
                    // message. Either way the error is typed InvalidUserPass, whatever the
                    // server's reason.
                    var exceptionMessage = response.Content != null ? response.Content["ExceptionMessage"]?.ToString() : "";
                    callback.OnLoginError(
                        new AuthenticationException(AuthenticationExceptionType.InvalidUserPass, exceptionMessage), 
                        AuthenticationType.Email);
                }
            }
            else
            {
                callback.OnLoginError(
                    new AuthenticationException( AuthenticationExceptionType.NoConnection, "You are currently offline. Please try again later." ), 
                    AuthenticationType.Email );
            }
        }

        /// <summary>
        /// Sets the password for the account identified by model.Token, which is appended as a path
        /// segment to CrmPasswordToken. On success it reports an empty LoginResponseModel, since no
        /// user details are known here.
        /// </summary>
        public async Task CreatePassword(IAuthenticationCallback callback, CreatePasswordModel model)
        {
            if (model == null)
            {
                throw new AuthenticationException(AuthenticationExceptionType.EmptyModel);
            }

            if (_applicationState.ConnectivityState != ConnectivityStates.Offline)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Password", model.Password },
                    { "sendEmail", "true" },
                };

                await _userService.Logout();
                var token = await _userService.GetToken();

                var response =
                    await _apiService.PostRequest($"{ConstConfig.Crm.CrmPasswordToken}/{model.Token}",
                        parameters,
                        token);

                if (response.IsSuccessful)
                {
                    await _userService.SetToken(response.Headers);

                    callback.OnLoginSuccess(new LoginResponseModel(), AuthenticationType.Email);
                }
                else
                {
                    var exceptionMessage = response.Content != null ? response.Content["ExceptionMessage"]?.ToString() : "";
                    callback.OnLoginError(
                        new AuthenticationException(AuthenticationExceptionType.InvalidUserPass, exceptionMessage),
                        AuthenticationType.Email);
                }
            }
            else
            {
                callback.OnLoginError(
                    new AuthenticationException(AuthenticationExceptionType.NoConnection, "You are currently offline. Please try again later."),
                    AuthenticationType.Email);
            }
        }

        public async Task ForgottenPassword(IAuthenticationCallback callback, string email)
        {
            // Null and empty email both throw; a whitespace-only email passes this check and is
            // sent.
            if (email == null || email.Equals(string.Empty))
            {
                throw new AuthenticationException(AuthenticationExceptionType.EmptyModel);
            }

            if (_applicationState.ConnectivityState != ConnectivityStates.Offline)
            {
                // Uses the same CrmPasswordToken endpoint as CreatePassword, but with no token
                // segment and with ToEmail and TargetUrl in place of Password.
                var parameters = new Dictionary<string, string>()
                {
                    { "ToEmail", email },
                    { "sendEmail", "true" },
                    { "TargetUrl", $"{_config.SitecoreEndpoint}{_config.CreatePassword}" },
                };

                var token = await _userService.GetToken();

                var response =
                    await _apiService.PostRequest(ConstConfig.Crm.CrmPasswordToken,
                        parameters, token);

                if (response.IsSuccessful)
                {
                    await _userService.SetToken(response.Headers);

                    // Only the email is known here, so the names are empty strings.
                    callback.OnLoginSuccess(new LoginResponseModel("", "", email), AuthenticationType.Email);
                }
                else
                {
                    var exceptionMessage = response.Content != null ? response.Content["ExceptionMessage"]?.ToString() : "";
                    callback.OnLoginError(
                        new AuthenticationException(AuthenticationExceptionType.InvalidUserPass, exceptionMessage),
                        AuthenticationType.Email);
                }
            }
            else
            {
                callback.OnLoginError(
                    new AuthenticationException(AuthenticationExceptionType.NoConnection, "You are currently offline. Please try again later."),
                    AuthenticationType.Email);
            }
        }
        /// <summary>
        /// Unlike the Task methods, a null model is reported through the callback instead of
        /// thrown. The method returns void, so callers learn the result only from OnLoginSuccess or
        /// OnLoginError.
        /// </summary>
        public async void Login(IAuthenticationCallback callback, LoginModel model = null)
        {
            if (model == null)
            {
                callback.OnLoginError(new AuthenticationException(AuthenticationExceptionType.EmptyModel), AuthenticationType.Email);
                return;
            }

            if (_applicationState.ConnectivityState == ConnectivityStates.Offline)
            {
                callback.OnLoginError(
                    new AuthenticationException(AuthenticationExceptionType.NoConnection, "You are currently offline. Please try again later."), AuthenticationType.Email);
                return;
            }

            // WithEmail pairs the username with the password; RememberMe is passed to CrmLogin
            // unchanged.
            var result = await _userService.CrmLogin(CrmLoginModel.WithEmail(model.Username, model.Password), model.RememberMe);

            if (result.IsSuccess)
            {
                callback.OnLoginSuccess(new LoginResponseModel(result.User.FirstName, result.User.LastName, result.User.Email), AuthenticationType.Email);
            }
            else
            {
                // This error carries result.ErrorMessage with no AuthenticationExceptionType,
                // unlike the other failure paths.
                callback.OnLoginError(new AuthenticationException(result.ErrorMessage), AuthenticationType.Email);
            }
        }
    }
}
