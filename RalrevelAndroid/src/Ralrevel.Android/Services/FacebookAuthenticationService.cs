/*
 * Implements Facebook login on Android through the Facebook SDK's LoginManager. The constructor
 * creates a callback manager and registers this object for login results. Login stores the
 * caller's callback and starts the login with the configured read permissions. The SDK then
 * reports back through OnSuccess, OnCancel or OnError, and each result is forwarded to the stored
 * callback tagged as a Facebook login.
 */
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Services.Authentication.Facebook;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.User;
using Org.Json;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace Ralrevel.Droid.Services
{
    public class FacebookAuthenticationService : Java.Lang.Object,
        IFacebookAuthentication,
        IFacebookCallback,
        GraphRequest.IGraphJSONObjectCallback
    {
        /// <summary>
        /// The SDK routes login results through this manager, which receives them once the activity
        /// result is passed to it.
        /// </summary>
        public ICallbackManager CallbackManager;
        private IAuthenticationCallback _authenticationCallback;
        private readonly IConfigurationService _configuration;
        private readonly IUserService _userService;
    

        public FacebookAuthenticationService(IConfigurationService configuration, IUserService userService)
        {
            _configuration = configuration;
            _userService = userService;
            CallbackManager = CallbackManagerFactory.Create();
            LoginManager.Instance.RegisterCallback(CallbackManager, this);
        }

        public void Login(IAuthenticationCallback callback, LoginModel model = null)
        {
            // Only one pending callback is kept; a second Login call replaces the first.
            _authenticationCallback = callback;
            // Prefers the installed Facebook app and falls back to a web login dialog when the app
            // is unavailable.
            LoginManager.Instance.SetLoginBehavior(LoginBehavior.NativeWithFallback);
            LoginManager.Instance.LogInWithReadPermissions(MainActivity.ApplicationActivity, _configuration.FacebookPermissions);
        }

        public void Logout()
        {
            LoginManager.Instance.LogOut();
        }


        public void OnCancel()
        {
            _authenticationCallback.OnLoginCanceled(AuthenticationType.Facebook);
        }

        public void OnError(FacebookException error)
        {
            _authenticationCallback.OnLoginError(new AuthenticationException(error.LocalizedMessage), AuthenticationType.Facebook);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            if (!(result is LoginResult))
                return;
            // The token is read from the SDK's current access token, which a successful login has
            // just set.
            _authenticationCallback.OnLoginSuccess(new LoginResponseModel(AccessToken.CurrentAccessToken.Token), AuthenticationType.Facebook);
        }


        public async void OnCompleted(JSONObject json, GraphResponse response)
        {
        }
    }
}
