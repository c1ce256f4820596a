/*
 * End-to-end tests of the Settings tab, account editing, password reset and the custom renderers.
 * NewAccount registers a fresh account through the app's services in a fixture container, then
 * SignIn logs in with it through the device UI. The same container is used afterwards to read the
 * server-side result, such as the newsletter flag or the saved user record. The renderer test
 * signs in with fixed credentials instead of a new account.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.User;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.EndToEnd
{
    [Collection("Server")]
    public class SettingsTests
    {
        /// <summary>
        /// Every account made by NewAccount gets this password, and the tests sign in with it.
        /// </summary>
        private const string Password = "Secret1!";
        private readonly ServerFixture _fixture;

        public SettingsTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Settings_ShowsTheAccount_FlipsTheNewsletterOnTheServer_OpensLinksWithSso_AndSignsOut()
        {
            // The container stays signed in as the new account, so the subscription service reads
            // that account's lists.
            var (container, email) = await NewAccount();
            var subscriptions = container.Resolve<ISubscriptionService>();
            using (var device = SignIn(email, Password))
            {
                device.Tap("tab: Settings");
                var screen = device.WaitFor("label: Sign me up for the This Week email.");
                Assert.Contains("label: Cara Diaz", screen);
                Assert.Contains("label: " + email, screen);

                device.Do("network off");
                // Any alerts with an OK button are closed first so the next tap reaches the
                // checkbox.
                DismissAlerts(device);
                device.Tap("tap: checkbox_default.png");
                // Offline, the tap leaves the box unticked once the alerts are cleared, and the
                // server flag is still false once back online.
                Assert.Contains("tap: checkbox_default.png", DismissAlerts(device));
                device.Do("network on");
                Assert.False(await Subscribed(subscriptions));

                device.Tap("tap: checkbox_default.png");
                device.WaitFor("alert: Subscribed: You have successfully subscribed to the This Week Newsletter!");
                Assert.Contains("tap: checkbox_selected.png", device.Tap("alert button: OK"));
                Assert.True(await Subscribed(subscriptions));

                device.Tap("tap: checkbox_selected.png");
                device.WaitFor("alert: Unsubscribe?: Are you sure you want to unsubscribe?");
                Assert.Contains("tap: checkbox_selected.png", device.Tap("alert button: No"));
                Assert.True(await Subscribed(subscriptions));
                device.Tap("tap: checkbox_selected.png");
                device.WaitFor("alert: Unsubscribe?");
                Assert.Contains("tap: checkbox_default.png", device.Tap("alert button: Yes"));
                Assert.False(await Subscribed(subscriptions));
                // An unknown list name gives false rather than an exception.
                Assert.False(await subscriptions.SubscribeToNewsletter(true, "No Such List"));

                // The token part differs on each open, so only the prefix is fixed; the email is
                // percent-encoded as it appears in the URL.
                var sso = $"OPEN {_fixture.Server.Url}/lwc/mobile/sso?email={Uri.EscapeDataString(email)}&token=";
                // The prefix is regex-escaped so its "?" and "." match literally, and \w+ stands
                // for the token.
                Assert.Matches($"{Escape(sso)}\\w+&returnUrl=https%3a%2f%2fwww.portal.example%2fterms-of-use", device.Tap("tap: account_termsofuse"));
                Assert.Matches($"{Escape(sso)}\\w+&returnUrl=https%3a%2f%2fwww.youtube.com%2fralrevel", device.Tap("ImageButton: icon_youtube"));

                device.Tap("tap: account_signout");
                Assert.Contains("(LandingPage)", device.WaitFor("Welcome to Ralrevel"));
            }
        }

        [Fact]
        public async Task EditAccount_LoadsCountriesAndStates_ValidatesSavesAndKeeps_AndCancelAsks()
        {
            var (container, email) = await NewAccount();
            using (var device = SignIn(email, Password))
            {
                device.Tap("tab: Settings");
                device.WaitFor("label: Cara Diaz");
                device.Tap("tap: account_name");
                var screen = device.WaitFor("(AccountEditPage)");
                Assert.Contains("entry: \"Cara\" (First Name)", screen);
                Assert.Contains($"entry: \"{email}\" (Email Address)", screen);

                // The pick command names its picker by the line text that Line returns for the
                // label.
                device.Do($"pick {device.Line("picker: Country")} Canada");
                // After Canada is chosen the State list holds that country's states, so Texas is
                // reported missing and Ontario is accepted.
                Assert.Contains("? no item Texas", device.Do($"pick {device.Line("picker: State")} Texas"));
                Assert.Contains("picker: State = Ontario", device.Do($"pick {device.Line("picker: State")} Ontario"));
                device.Type("(First Name)", "Carla");
                // Address 1, Zip Code and City are still empty, so Save shows three required
                // markers and no alert. Splitting on the marker gives occurrences + 1 pieces, for
                // example 3 markers → 4 pieces → 3.
                screen = device.Tap("tap: Save");
                Assert.Equal(3, screen.Split("label: *Required").Length - 1);
                Assert.DoesNotContain("alert:", screen);

                device.Type("(Address 1)", "1 Bay Street");
                device.Type("(Zip Code)", "M5J 2N8");
                device.Type("(City)", "Toronto");
                device.Tap("tap: Save");
                device.WaitFor("alert: Account Saved: Your Account has been successfully updated");
                Assert.Contains("label: Carla Diaz", device.Tap("alert button: OK"));
                // Reads the saved record back through the services to check that the edits reached
                // the server, not only the screen.
                var users = container.Resolve<IUserService>();
                var saved = await users.GetUserRecord(users.CurrentUser.Id);
                Assert.Equal(("Carla", "Toronto", "Canada", "Ontario"), (saved.FirstName, saved.City, saved.Country, saved.State));

                // Reopening the editor must show the saved city and state.
                device.Tap("tap: account_country");
                screen = device.WaitFor("(AccountEditPage)");
                Assert.Contains("entry: \"Toronto\" (City)", screen);
                Assert.Contains("picker: State = Ontario", screen);
                device.Type("(Last Name)", "Xu");
                device.Tap("tap: Cancel");
                device.WaitFor("alert: Discard Unsaved Changes?");
                Assert.Contains("(AccountEditPage)", device.Tap("alert button: No"));
                device.Tap("tap: Cancel");
                device.WaitFor("alert: Discard Unsaved Changes?");
                // Yes discards the Last Name edit, so the summary keeps the saved name.
                Assert.Contains("label: Carla Diaz", device.Tap("alert button: Yes"));
            }
        }

        [Fact]
        public async Task ResetPassword_Validates_SavesTheNewPassword_CancelAsks_AndLinksToForgotPassword()
        {
            var (_, email) = await NewAccount();
            using (var device = SignIn(email, Password))
            {
                device.Tap("tab: Settings");
                device.WaitFor("label: Cara Diaz");
                device.Tap("tap: account_password");
                // All three password fields are empty, giving three required markers.
                Assert.Equal(3, device.Tap("tap: Save").Split("label: *Required").Length - 1);
                device.Type("(Current Password)", Password);
                device.Type("(New Password)", "Newpass1!");
                device.Type("(Confirm Password)", "Newpass2!");
                Assert.Contains("label: Passwords don't match", device.Tap("tap: Save"));
                device.Type("(Confirm Password)", "Newpass1!");
                device.Tap("tap: Save");
                device.WaitFor("alert: Account Saved");
                Assert.Contains("(AccountSummaryPage)", device.Tap("alert button: OK"));

                device.Tap("tap: account_password");
                device.Tap("tap: Cancel");
                device.WaitFor("alert: Discard Unsaved Changes?");
                // This page's discard alert uses Cancel and OK: Cancel stays and OK leaves.
                Assert.Contains("(ResetPasswordPage)", device.Tap("alert button: Cancel"));
                device.Tap("tap: Cancel");
                device.WaitFor("alert: Discard Unsaved Changes?");
                Assert.Contains("(AccountSummaryPage)", device.Tap("alert button: OK"));

                device.Tap("tap: account_password");
                Assert.Contains("(ForgotPasswordPage)", device.Tap("label: Forgot Password? Reset"));
                device.Tap("Back to Sign In");
                device.Tap("button: SIGN IN");
                device.Type("(Email Address)", email);
                device.Type("(Password)", Password);
                // The old password now fails and the new one succeeds, which proves the reset
                // reached the server.
                device.Tap("button: SIGN IN");
                device.WaitFor("alert: Login Failed!");
                device.Tap("alert button: OK");
                device.Type("(Password)", "Newpass1!");
                device.Tap("button: SIGN IN");
                device.WaitFor("tab: Settings [selected]");
            }
        }

        [Fact]
        public void Renderers_RunOnTheirElements_AndTheTabBarDrivesTheTabsInTheResourceColours()
        {
            // Uses fixed credentials that the fixture server accepts, not a NewAccount.
            using (var device = SignIn("ann@example.com", "Password1!"))
            {
                // The selected tab text is white (#FFFFFFFF) and unselected tabs grey (#FF8A8A8A),
                // and the colours move with the selection.
                Assert.Contains("tab: Featured [selected] #FFFFFFFF", device.Screen);
                var screen = device.Tap("tab: Watch");
                Assert.Contains("tab: Featured #FF8A8A8A", screen);
                Assert.Contains("tab: Watch [selected] #FFFFFFFF", screen);
                device.Tap("tab: Settings");
                device.WaitFor("tap: account_name");
                device.Tap("tap: account_name");
                device.WaitFor("picker: State");
                device.Tap("tap: Cancel");
                device.Tap("alert button: Yes");
                device.Tap("tab: Watch");
                device.Tap("icon_fullscreen");
                device.WaitFor("(FullScreenVideoPopup)");
                // The walk above visits the account editor, the Watch tab and the full-screen
                // video, so each renderer has logged its line at least once.
                foreach (var shown in new[]
                         {
                             "RalrevelEntryRenderer for Entry", "RalrevelTabbedPageRenderer for MainPage", "RalrevelCenterButtonRenderer for Button",
                             "GradientLayoutRenderer for GradientLayout", "ShadowFrameRenderer for ShadowFrame", "LetterSpacingLabelRenderer for LetterSpacingLabel",
                             "BorderlessPickerRenderer for BorderlessPicker", "RalrevelSliderRenderer for Slider"
                         })
                    Assert.Contains("renderer " + shown, device.Log);
            }
        }

        /// <summary>
        /// Signs in by email from the landing page and returns once Featured is selected; the
        /// caller disposes the session.
        /// </summary>
        private DeviceSession SignIn(string email, string password)
        {
            var device = new DeviceSession(_fixture.Server);
            device.WaitFor("Welcome to Ralrevel");
            device.Tap("button: SIGN IN");
            device.Type("(Email Address)", email);
            device.Type("(Password)", password);
            device.Tap("button: SIGN IN");
            device.WaitFor("tab: Featured [selected]");
            return device;
        }

        /// <summary>
        /// Taps OK until no alert with an OK button remains, so queued alerts are cleared one after
        /// another; returns the final screen.
        /// </summary>
        private static string DismissAlerts(DeviceSession device)
        {
            while (device.Screen.Contains("alert button: OK"))
                device.Tap("alert button: OK");
            return device.Screen;
        }

        private static string Escape(string text) => System.Text.RegularExpressions.Regex.Escape(text);

        /// <summary>
        /// Single throws unless exactly one list is named "thisweek".
        /// </summary>
        private static async Task<bool> Subscribed(ISubscriptionService subscriptions) =>
            (await subscriptions.GetSubscriptions()).Single(s => s.ListName == "thisweek").IsSubscribed;

        // A new account, registered and given its password through the app's services; the container stays signed in to it.
        private async Task<(IContainer Container, string Email)> NewAccount()
        {
            // "N" formats the Guid as 32 hex digits, giving each test its own account on the
            // shared server.
            var email = $"u{Guid.NewGuid():N}@example.com";
            var container = _fixture.NewContainer();
            var auth = container.Resolve<IEmailAuthentication>();
            await Answer(c => auth.RegisterAccount(c, new RegistrationModel("Cara", "Diaz", email)));
            var link = _fixture.Server.MailLink(email);
            // The token is everything after "passwordToken=", which is 14 characters long; for
            // "...passwordToken=abc" the substring is "abc".
            await Answer(c => auth.CreatePassword(c, new CreatePasswordModel(Password, link.Substring(link.IndexOf("passwordToken=", StringComparison.Ordinal) + 14))));
            return (container, email);
        }

        /// <summary>
        /// Runs a service call and waits up to 30 seconds for its callback. A null result means
        /// success, an error message or "canceled" fails the assertion, and WaitAsync throws
        /// TimeoutException if no callback comes.
        /// </summary>
        private static async Task Answer(Func<IAuthenticationCallback, Task> call)
        {
            var callback = new Callback();
            await call(callback);
            Assert.Null(await callback.Error.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        }

        /// <summary>
        /// Turns the three callback methods into one awaitable result; TrySetResult keeps only the
        /// first outcome.
        /// </summary>
        private sealed class Callback : IAuthenticationCallback
        {
            public readonly TaskCompletionSource<string> Error = new TaskCompletionSource<string>();

            public void OnLoginSuccess(LoginResponseModel model, AuthenticationType type) => Error.TrySetResult(null);

            public void OnLoginError(AuthenticationException exception, AuthenticationType type) => Error.TrySetResult(exception.Message);

            public void OnLoginCanceled(AuthenticationType type) => Error.TrySetResult("canceled");
        }
    }
}
