/*
 * Manages CRM sign-in state: an app token for calls made before sign-in, and a user token plus the
 * current user once signed in. Every successful sign-in path goes through SignIn, which checks a
 * token by fetching the contact with it. On success, SignIn stores the token and user, optionally
 * saves the token in secure storage and raises UserDataChangedEvent. GetToken prefers the user
 * token and falls back to the app token, requesting one when it is missing. Logout clears both
 * tokens, the user and the stored token, then raises LogoutEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ralrevel.Shared.Core.API;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.API;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Shared;

namespace Ralrevel.Shared.Services.User
{
    public class UserService : IUserService
    {
        /// <summary>
        /// The secure-storage key under which a sticky user token is kept between launches.
        /// </summary>
        private const string UserTokenKey = "CrmUserToken";
        /// <summary>
        /// The fallback message used when a failed response carries no ExceptionMessage.
        /// </summary>
        private const string ServerError = "An internal system error has occurred. Please try again later.";

        private readonly IApiService<JObject> _apiService;
        private readonly ISecureStorageService _secureStorage;
        private readonly IConfigurationService _config;
        /// <summary>
        /// Obtained from the app-token request and used for calls while no user token is set.
        /// </summary>
        private string _appToken;
        /// <summary>
        /// Set only by SignIn, after a contact has been fetched with this token.
        /// </summary>
        private string _userToken;

        public UserService(IApiService<JObject> apiService, ISecureStorageService secureStorage, IConfigurationService config)
        {
            _apiService = apiService;
            _secureStorage = secureStorage;
            _config = config;
        }

        public event EventHandler<UserDataEventArgs> UserDataChangedEvent;
        public event EventHandler<LogoutEventArgs> LogoutEvent;

        public RalrevelUser CurrentUser { get; private set; }

        /// <summary>
        /// Tries the stored user token first. If none is stored, or it no longer loads a contact, a
        /// fresh app token is requested instead.
        /// </summary>
        public async Task RefreshToken()
        {
            var stored = await _secureStorage.Get(UserTokenKey);
            if (stored.HasValue() && await SignIn(stored, true) != null)
                return;

            await RequestAppToken();
        }

        /// <summary>
        /// A user token always wins. Otherwise an app token is requested once and cached; if that
        /// request fails the result is null, and the next call asks again.
        /// </summary>
        public async Task<string> GetToken()
        {
            if (_userToken.HasValue())
                return _userToken;

            if (!_appToken.HasValue())
                await RequestAppToken();

            return _appToken;
        }

        /// <summary>
        /// Takes the token header from a response. A response without that header leaves all state
        /// untouched.
        /// </summary>
        public async Task SetToken(Dictionary<string, IEnumerable<string>> responseHeaders)
        {
            var token = ReadToken(responseHeaders);
            if (token.HasValue())
                await SetToken(token);
        }

        /// <summary>
        /// A token that loads a contact becomes the user token and is saved. A token that does not
        /// is kept as the app token instead.
        /// </summary>
        public async Task SetToken(string token)
        {
            if (await SignIn(token, true) == null)
                _appToken = token;
        }

        /// <summary>
        /// Both the user and the user token must be set. SignIn and Logout always change them
        /// together.
        /// </summary>
        public Task<bool> IsAuthenticated() => Task.FromResult(CurrentUser != null && _userToken.HasValue());

        /// <summary>
        /// Facebook logins send only the access token to their own endpoint, while other logins
        /// send email and password. The request is authorized through GetToken, so it may request
        /// an app token first. A successful response only counts as a login if its token header
        /// also loads a contact. Otherwise the body's error message, or ServerError, is wrapped as
        /// InvalidUserPass.
        /// </summary>
        public async Task<LoginResponse> CrmLogin(CrmLoginModel credentials, bool sticky = true)
        {
            var facebook = credentials.Type == AuthenticationType.Facebook;
            var body = facebook
                ? new Dictionary<string, string> { { "AccessToken", credentials.FacebookToken } }
                : new Dictionary<string, string> { { "Email", credentials.Email }, { "Password", credentials.Password } };

            var response = await _apiService.PostRequest(facebook ? ConstConfig.Crm.CrmFacebookLogin : ConstConfig.Crm.CrmLogin, body, await GetToken());
            // With sticky false, the sign-in lasts only for this session: storage gets an empty
            // string instead of the token.
            var user = response.IsSuccessful ? await SignIn(ReadToken(response.Headers), sticky) : null;

            return user != null
                ? new LoginResponse(user)
                : new LoginResponse(new AuthenticationException(AuthenticationExceptionType.InvalidUserPass, ErrorMessage(response)));
        }

        /// <summary>
        /// Returns null on a failed or empty response instead of throwing. The user built here
        /// carries the token used for the request.
        /// </summary>
        public async Task<RalrevelUser> GetUserRecord(string id)
        {
            var token = await GetToken();
            var response = await _apiService.GetRequest($"{ConstConfig.Crm.CrmContact}/{id}", token);
            return response.IsSuccessful && response.Content != null ? ToUser(response.Content, token) : null;
        }

        public async Task UpdateUserInfo(IAuthenticationCallback callback, RalrevelUser model)
        {
            // The property names sent here are the same ones ToUser reads back.
            var contact = new JObject(
                new JProperty("Id", model.Id),
                new JProperty("PrimaryEmailAddress", model.Email),
                new JProperty("FirstName", model.FirstName),
                new JProperty("LastName", model.LastName),
                new JProperty("StreetAddress1", model.StreetAddress1),
                new JProperty("StreetAddress2", model.StreetAddress2),
                new JProperty("City", model.City),
                new JProperty("State", model.State),
                new JProperty("Country", model.Country),
                new JProperty("PostalCode", model.PostalCode));

            var token = await GetToken();
            var response = await _apiService.PutRequest(ConstConfig.Crm.CrmContact, contact, token);

            if (response.IsSuccessful && response.Content != null)
            {
                // CurrentUser is rebuilt from the response body rather than from the model that
                // was sent.
                CurrentUser = ToUser(response.Content, token);
                UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(CurrentUser));
                // Success and failure are both reported as Email authentication, whatever type the
                // user signed in with.
                callback.OnLoginSuccess(new LoginResponseModel(CurrentUser.FirstName, CurrentUser.LastName, CurrentUser.Email), AuthenticationType.Email);
            }
            else
            {
                callback.OnLoginError(new AuthenticationException(AuthenticationExceptionType.Unknown, ErrorMessage(response)), AuthenticationType.Email);
            }
        }

        public async Task ResetPasswordAsync(IAuthenticationCallback callback, ResetPasswordModel resetPasswordModel)
        {
            var parameters = new Dictionary<string, string>
            {
                { "OldPassword", resetPasswordModel.OldPassword },
                { "Password", resetPasswordModel.Password },
                { "SendEmail", resetPasswordModel.SendEmail.ToString() }
            };

            // SendEmail goes out as the text of bool.ToString(), that is "True" or "False".
            var response = await _apiService.PostRequest(ConstConfig.Crm.CrmResetPassword, parameters, await GetToken());

            if (response.IsSuccessful)
                callback.OnLoginSuccess(new LoginResponseModel(), AuthenticationType.Email);
            else
                callback.OnLoginError(new AuthenticationException(AuthenticationExceptionType.InvalidUserPass, ErrorMessage(response)), AuthenticationType.Email);
        }

        public async Task<SsoCredentials> GetSsoCredentials()
        {
            // Returns the failure without making a request when no user is signed in.
            if (!await IsAuthenticated())
                return new SsoCredentials(new AuthenticationException(AuthenticationExceptionType.EmptyModel, "No user is signed in."));

            // The user token is used directly rather than GetToken, so this call never sends the
            // app token.
            var response = await _apiService.GetRequest(ConstConfig.Crm.CrmSsoToken, _userToken);
            // A missing body or Token field yields null, which the check below treats as a
            // failure.
            var ssoToken = response.Content?["Token"]?.ToString();

            return response.IsSuccessful && ssoToken.HasValue()
                ? new SsoCredentials(CurrentUser.Email, ssoToken)
                : new SsoCredentials(new AuthenticationException(ErrorMessage(response)));
        }

        public async Task<string> RedirectUrlWithSso(object sender, string url)
        {
            var credentials = await GetSsoCredentials();
            // On success, the configured Sitecore endpoint is prefixed to the SSO path built for
            // the url. On failure, the url comes back unchanged.
            return credentials.IsSuccess ? $"{_config.SitecoreEndpoint}{credentials.GetSsoEndpoint(url)}" : url;
        }

        public async Task Logout()
        {
            _userToken = null;
            _appToken = null;
            CurrentUser = null;
            // Overwrites the stored token with an empty string instead of removing the key.
            await _secureStorage.Save(UserTokenKey, string.Empty);
            LogoutEvent?.Invoke(this, new LogoutEventArgs());
        }

        /// <summary>
        /// Posts the app identity values from configuration. Only a successful response with the
        /// token header sets _appToken; otherwise _appToken keeps its current value.
        /// </summary>
        private async Task RequestAppToken()
        {
            var parameters = new Dictionary<string, string>
            {
                { "AppId", _config.CrmApiId },
                { "AppKey", _config.CrmApiKey },
                { "Country", _config.CrmApiCountry },
                { "CurrencyIso", _config.CrmApiCurrencyIso },
                { "Environment", _config.CrmApiEnvironment },
                { "SiteCode", _config.CrmApiSiteCode },
                { "SourceCode", _config.CrmApiSourceCode }
            };

            var response = await _apiService.PostRequest(ConstConfig.Crm.CrmAppToken, parameters);
            if (response.IsSuccessful)
                _appToken = ReadToken(response.Headers);
        }

        /// <summary>
        /// Checks a token by loading the contact with it. The token, user and storage are updated
        /// only on success, so a token that fails changes nothing.
        /// </summary>
        private async Task<RalrevelUser> SignIn(string token, bool sticky)
        {
            if (!token.HasValue())
                return null;

            var response = await _apiService.GetRequest(ConstConfig.Crm.CrmContact, token);
            if (!response.IsSuccessful || response.Content == null)
                return null;

            _userToken = token;
            CurrentUser = ToUser(response.Content, token);
            // The sticky flag decides whether the token is kept across launches. A non-sticky
            // sign-in overwrites any earlier stored token with an empty string.
            await _secureStorage.Save(UserTokenKey, sticky ? token : string.Empty);
            UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(CurrentUser));
            return CurrentUser;
        }

        /// <summary>
        /// Matches the header name case-insensitively and uses only its first value. A null
        /// dictionary or a missing header gives null, because the default pair's Value is null.
        /// </summary>
        private static string ReadToken(Dictionary<string, IEnumerable<string>> headers) =>
            headers?.FirstOrDefault(h => h.Key.Equals(ConstConfig.Crm.TokenHeader, StringComparison.OrdinalIgnoreCase)).Value?.FirstOrDefault();

        /// <summary>
        /// Prefers the server's ExceptionMessage from the body and otherwise falls back to
        /// ServerError.
        /// </summary>
        private static string ErrorMessage(ApiResponse<JObject> response) =>
            response.Content?["ExceptionMessage"]?.ToString() ?? ServerError;

        /// <summary>
        /// Each property is read with a null-conditional, so a property missing from the contact
        /// becomes null rather than throwing.
        /// </summary>
        private static RalrevelUser ToUser(JObject contact, string token) =>
            new RalrevelUser(token, contact["Id"]?.ToString(), contact["PrimaryEmailAddress"]?.ToString(),
                contact["FirstName"]?.ToString(), contact["LastName"]?.ToString())
            {
                StreetAddress1 = contact["StreetAddress1"]?.ToString(),
                StreetAddress2 = contact["StreetAddress2"]?.ToString(),
                City = contact["City"]?.ToString(),
                State = contact["State"]?.ToString(),
                Country = contact["Country"]?.ToString(),
                PostalCode = contact["PostalCode"]?.ToString()
            };
    }
}
