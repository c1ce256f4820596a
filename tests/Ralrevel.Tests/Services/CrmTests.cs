/*
 * Runs the authentication, user, subscription, metadata and product services against the test
 * server, mostly on fresh containers. Authentication calls report through an
 * IAuthenticationCallback rather than a return value. Answer hands a Callback to the call and
 * awaits its TaskCompletionSource for up to 30 seconds, giving either a model or an error message.
 * NewAccount registers a unique address, reads the set-password link the server mailed and sets a
 * password, returning the signed-in container. A second container stands for the next start of the
 * app.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Featured;
using Ralrevel.Shared.Services.Shared;
using Ralrevel.Shared.Services.User;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.Services
{
    [Collection("Server")]
    public class CrmTests
    {
        private readonly ServerFixture _fixture;

        public CrmTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task SignIn_RefusesWrongCredentials_AndStickySignInIsRestoredAtNextStart()
        {
            var container = _fixture.NewContainer();
            var auth = container.Resolve<IEmailAuthentication>();
            var users = container.Resolve<IUserService>();

            // A wrong password with remember set must return the server's error text and leave no
            // one signed in. An unknown WithFacebook token fails, and a known one signs in.
            Assert.Equal("The e-mail address or password is incorrect.", (await Login(auth, "ann@example.com", "wrong", true)).Error);
            Assert.False(await users.IsAuthenticated());
            Assert.False((await users.CrmLogin(CrmLoginModel.WithFacebook("fb-token-nobody"))).IsSuccess);
            Assert.Equal("Bob", (await users.CrmLogin(CrmLoginModel.WithFacebook("fb-token-bob"))).User.FirstName);

            // A correct sign-in with remember set fills the returned model and the service's
            // CurrentUser.
            var (model, error) = await Login(auth, "ann@example.com", "Password1!", true);
            Assert.Null(error);
            Assert.Equal(("Ann", "Lee", "ann@example.com"), (model.FirstName, model.LastName, model.Email));
            Assert.Equal("ann@example.com", users.CurrentUser.Email);

            // A new container stands for the next start. RefreshToken must restore the remembered
            // sign-in, with details such as the city loaded for the user.
            var restarted = _fixture.NewContainer().Resolve<IUserService>();
            await restarted.RefreshToken();
            Assert.True(await restarted.IsAuthenticated());
            Assert.Equal("Dallas", restarted.CurrentUser.City);

            // Logout must also clear what was remembered, so a container created afterwards starts
            // signed out.
            await restarted.Logout();
            var afterLogout = _fixture.NewContainer().Resolve<IUserService>();
            await afterLogout.RefreshToken();
            Assert.False(await afterLogout.IsAuthenticated());
        }

        [Fact]
        public async Task RedirectUrlWithSso_IsAcceptedBySitecore()
        {
            var container = _fixture.NewContainer();
            var users = container.Resolve<IUserService>();
            const string donate = "https://www.portal.example/donate";
            // Signed out, the return URL comes back unchanged.
            Assert.Equal(donate, await users.RedirectUrlWithSso(this, donate));

            await Login(container.Resolve<IEmailAuthentication>(), "ann@example.com", "Password1!", false);
            var url = await users.RedirectUrlWithSso(this, donate);
            Assert.StartsWith($"{_fixture.Server.Url}/lwc/mobile/sso?email=ann%40example.com&token=", url);
            // Redirects are turned off so the server's 302 and its Location header can be checked
            // directly; Location must equal the return URL.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var response = await http.GetAsync(url);
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.Equal(donate, response.Headers.Location.ToString());
            }
        }

        [Fact]
        public async Task Register_MailsPasswordLink_WhoseTokenSignsIn_AndUnknownTokenIsRefused()
        {
            var email = NewEmail();
            var container = _fixture.NewContainer();
            var auth = container.Resolve<IEmailAuthentication>();

            // Registering the same address twice: the first call succeeds and the second must
            // return an error.
            Assert.Null((await Answer(c => auth.RegisterAccount(c, new RegistrationModel("Cara", "Diaz", email)))).Error);
            Assert.NotNull((await Answer(c => auth.RegisterAccount(c, new RegistrationModel("Cara", "Diaz", email)))).Error);
            var link = _fixture.Server.MailLink(email);
            Assert.StartsWith($"{_fixture.Server.Url}/set-password?passwordToken=", link);

            // A random 32-hex-digit token is refused with the server's message; the mailed token
            // sets the password and signs this container in.
            Assert.Equal("This password link is not valid or has already been used.",
                (await Answer(c => auth.CreatePassword(c, new CreatePasswordModel("Secret1!", Guid.NewGuid().ToString("N"))))).Error);
            Assert.Null((await Answer(c => auth.CreatePassword(c, new CreatePasswordModel("Secret1!", Token(link))))).Error);
            var users = container.Resolve<IUserService>();
            Assert.True(await users.IsAuthenticated());
            Assert.Equal(("Cara", email), (users.CurrentUser.FirstName, users.CurrentUser.Email));
            // A separate container confirms the new password works for an ordinary sign-in.
            Assert.Null((await Login(_fixture.NewContainer().Resolve<IEmailAuthentication>(), email, "Secret1!", false)).Error);

            Assert.Null((await Answer(c => auth.ForgottenPassword(c, email))).Error);
            Assert.StartsWith($"{_fixture.Server.Url}/set-password?passwordToken=", _fixture.Server.MailLink(email, link));
        }

        [Fact]
        public async Task Contact_IsReadAndUpdated_AndPasswordResetNeedsTheOldOne()
        {
            var (container, email) = await NewAccount();
            var users = container.Resolve<IUserService>();
            var user = await users.GetUserRecord(users.CurrentUser.Id);
            Assert.Equal(("Cara", "Diaz", email), (user.FirstName, user.LastName, user.Email));

            user.City = "Austin";
            user.Country = "United States";
            user.State = "Texas";
            // Country and state are set together with the city, and all three must read back as
            // saved.
            Assert.Null((await Answer(c => users.UpdateUserInfo(c, user))).Error);
            var saved = await users.GetUserRecord(user.Id);
            Assert.Equal(("Austin", "United States", "Texas"), (saved.City, saved.Country, saved.State));

            // The first argument is the new password and the second the current one. With a wrong
            // second argument the reset is refused; with Secret1! it succeeds, and afterwards only
            // Other1! signs in.
            Assert.Equal("The current password is incorrect.",
                (await Answer(c => users.ResetPasswordAsync(c, new ResetPasswordModel("Other1!", "wrong", false)))).Error);
            Assert.Null((await Answer(c => users.ResetPasswordAsync(c, new ResetPasswordModel("Other1!", "Secret1!", false)))).Error);
            var auth = _fixture.NewContainer().Resolve<IEmailAuthentication>();
            Assert.NotNull((await Login(auth, email, "Secret1!", false)).Error);
            Assert.Null((await Login(auth, email, "Other1!", false)).Error);
        }

        [Fact]
        public async Task Subscriptions_FlipOnTheAccount()
        {
            var (container, _) = await NewAccount();
            var subscriptions = container.Resolve<ISubscriptionService>();
            // A new account starts with both lists unsubscribed and in this order; Assert.Equal
            // compares the sequences element by element.
            Assert.Equal(new[] { ("thisweek", "This Week", false), ("events", "Events", false) },
                (await subscriptions.GetSubscriptions()).Select(s => (s.ListName, s.ListTitle, s.IsSubscribed)));

            // Subscribing by list name flips only that list, and unsubscribing puts it back.
            Assert.True(await subscriptions.SubscribeToNewsletter(true, "thisweek"));
            Assert.Equal(new[] { true, false }, (await subscriptions.GetSubscriptions()).Select(s => s.IsSubscribed));
            Assert.True(await subscriptions.SubscribeToNewsletter(false, "thisweek"));
            Assert.Equal(new[] { false, false }, (await subscriptions.GetSubscriptions()).Select(s => s.IsSubscribed));
        }

        [Fact]
        public async Task CountriesAndStates_ComeFromTheCrm()
        {
            var container = _fixture.NewContainer();
            var metadata = container.Resolve<ICrmMetadataService>();
            // No sign-in happens first, so the countries and states are expected with the token a
            // fresh user service hands out.
            var token = await container.Resolve<IUserService>().GetToken();

            Assert.Equal(new[] { "United States", "Canada", "United Kingdom" }, (await metadata.GetCountries(token)).Select(c => c.Name));
            Assert.Equal(new[] { "California", "Florida", "New York", "Texas" }, (await metadata.GetStates(token, "United States")).Select(s => s.Name));
        }

        [Fact]
        public async Task ProductBySku_IsRead_AndUnknownSkuIsRefused()
        {
            var products = _fixture.NewContainer().Resolve<IProductService>();
            var product = await products.GetProduct("BK-1001");
            Assert.Equal(("Hope For Every Season", "Grace Holt", "NEW", "Order Now", $"{_fixture.Server.Url}/store/product/BK-1001"),
                (product.Title, product.LeadInText, product.ItemTag, product.LinkText, product.LinkUrl));
            Assert.StartsWith("A devotional for each week", product.Subtext);
            // The image address is built under the API base with the SKU lower-cased, and it must
            // be fetchable.
            Assert.Equal($"{_fixture.Server.ApiUrl}/product/image/bk-1001-large", product.BackgroundImageUrl);
            using (var http = new HttpClient())
                Assert.True((await http.GetAsync(product.BackgroundImageUrl)).IsSuccessStatusCode);

            // An unknown SKU yields null rather than an exception.
            Assert.Null(await products.GetProduct("NO-SUCH-SKU"));
        }

        [Fact]
        public async Task Requests_AreRetried_UntilTheServerAnswers()
        {
            // Picks a free port with nothing listening, so the first connection attempts are
            // refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var users = _fixture.NewContainer().Resolve<IUserService>();
            Environment.SetEnvironmentVariable("RALREVEL_CRM_API_BASE_URL", $"http://127.0.0.1:{port}/api");
            try
            {
                var login = users.CrmLogin(CrmLoginModel.WithFacebook("fb-token-bob"));
                using (new StandInServer(port: port))
                    Assert.Equal("Bob", (await login).User.FirstName);
            }
            finally
            {
                // Runs even when the login fails, after the process-wide base URL variable was
                // pointed at the probe port.
                _fixture.Server.Configure();
            }
        }

        private async Task<(IContainer Container, string Email)> NewAccount()
        {
            var email = NewEmail();
            var container = _fixture.NewContainer();
            var auth = container.Resolve<IEmailAuthentication>();
            await Answer(c => auth.RegisterAccount(c, new RegistrationModel("Cara", "Diaz", email)));
            Assert.Null((await Answer(c => auth.CreatePassword(c, new CreatePasswordModel("Secret1!", Token(_fixture.Server.MailLink(email)))))).Error);
            return (container, email);
        }

        /// <summary>
        /// The N-format GUID makes every address unique, so registrations never collide within or
        /// across runs.
        /// </summary>
        private static string NewEmail() => $"u{Guid.NewGuid():N}@example.com";

        /// <summary>
        /// Returns everything after passwordToken=, whose length is 14. If the marker is absent,
        /// IndexOf gives -1 and the link is returned from index 13.
        /// </summary>
        private static string Token(string link) => link.Substring(link.IndexOf("passwordToken=", StringComparison.Ordinal) + 14);

        /// <summary>
        /// Login returns no task, so the wrapper completes at once and the answer arrives only
        /// through the callback.
        /// </summary>
        private static Task<(LoginResponseModel Model, string Error)> Login(IEmailAuthentication auth, string email, string password, bool remember) =>
            Answer(c =>
            {
                auth.Login(c, new LoginModel(email, password, remember));
                return Task.CompletedTask;
            });

        private static async Task<(LoginResponseModel Model, string Error)> Answer(Func<IAuthenticationCallback, Task> call)
        {
            var callback = new Callback();
            await call(callback);
            // WaitAsync throws TimeoutException if no callback method is called within 30 seconds.
            return await callback.Answer.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        private sealed class Callback : IAuthenticationCallback
        {
            /// <summary>
            /// TrySetResult keeps the first answer and ignores later ones, so a repeated callback
            /// call cannot throw.
            /// </summary>
            public readonly TaskCompletionSource<(LoginResponseModel, string)> Answer = new TaskCompletionSource<(LoginResponseModel, string)>();

            public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type) => Answer.TrySetResult((model, null));

            /// <summary>
            /// Errors are reduced to the exception's message, which the tests compare with the
            /// server's texts.
            /// </summary>
            public void OnLoginError(AuthenticationException exception, AuthenticationType type) => Answer.TrySetResult((null, exception.Message));

            /// <summary>
            /// A cancel shows up as the error text "canceled".
            /// </summary>
            public void OnLoginCanceled(AuthenticationType type) => Answer.TrySetResult((null, "canceled"));
        }
    }
}
