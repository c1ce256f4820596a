// Stand-in for Xamarin.Facebook: LoginManager signs in with the token from the setting RALREVEL_FACEBOOK_TOKEN, or is cancelled when it is not set.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Org.Json;
using Xamarin.Facebook.Login;

namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();

        sealed class CallbackManager : ICallbackManager
        {
            /// <summary>
            /// Always false here, as no login activity is run; the SDK's manager returns true for
            /// results it handles.
            /// </summary>
            public bool OnActivityResult(int requestCode, int resultCode, Intent data) => false;
        }
    }

    public interface IFacebookCallback
    {
        void OnCancel();

        void OnError(FacebookException error);

        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token)
        {
            Token = token;
        }

        public static AccessToken CurrentAccessToken { get; set; }

        public string Token { get; }
    }

    public class GraphResponse : Java.Lang.Object
    {
    }

    public class GraphRequest : Java.Lang.Object
    {
        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(JSONObject json, GraphResponse response);
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public enum LoginBehavior
    {
        NativeWithFallback,
        NativeOnly,
        WebOnly
    }

    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken, ICollection<string> recentlyGrantedPermissions, ICollection<string> recentlyDeniedPermissions)
        {
            AccessToken = accessToken;
            RecentlyGrantedPermissions = recentlyGrantedPermissions;
            RecentlyDeniedPermissions = recentlyDeniedPermissions;
        }

        public AccessToken AccessToken { get; }
        public ICollection<string> RecentlyGrantedPermissions { get; }
        public ICollection<string> RecentlyDeniedPermissions { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        IFacebookCallback _callback;

        public static LoginManager Instance { get; } = new LoginManager();

        public LoginBehavior LoginBehavior { get; private set; }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => _callback = callback;

        public LoginManager SetLoginBehavior(LoginBehavior loginBehavior)
        {
            LoginBehavior = loginBehavior;
            return this;
        }

        /// <summary>
        /// No login screen appears: the token comes from the environment, all requested permissions
        /// count as granted and none as denied, and a missing token gives OnCancel.
        /// </summary>
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            var token = Environment.GetEnvironmentVariable("RALREVEL_FACEBOOK_TOKEN");
            activity.RunOnUiThread(() =>
            {
                if (string.IsNullOrEmpty(token))
                {
                    _callback?.OnCancel();
                    return;
                }
                AccessToken.CurrentAccessToken = new AccessToken(token);
                _callback?.OnSuccess(new LoginResult(AccessToken.CurrentAccessToken, permissions, new string[0]));
            });
        }

        public void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}
