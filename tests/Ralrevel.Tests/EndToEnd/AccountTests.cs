using System;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.EndToEnd
{
    [Collection("Server")]
    public class AccountTests
    {
        private readonly ServerFixture _fixture;

        public AccountTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void SignInWithEmail_ShowsFieldErrors_LoginFailed_Offline_ThenTabsWithTheName()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                device.WaitFor("Welcome to Ralrevel");
                device.Tap("button: SIGN IN");
                var screen = device.Tap("button: SIGN IN");
                Assert.Contains("7 label: *Required", screen);
                Assert.Contains("9 label: *Required", screen);

                device.Type("(Email Address)", "ann@");
                device.Type("(Password)", "wrong");
                screen = device.Tap("button: SIGN IN");
                Assert.Contains("7 label: *Email is not valid", screen);
                Assert.DoesNotContain("*Required", screen);

                device.Type("(Email Address)", "ann@example.com");
                device.Tap("button: SIGN IN");
                device.WaitFor("alert: Login Failed!: The e-mail address or password is incorrect.");
                device.Tap("alert button: OK");

                device.Do("network off");
                device.Tap("button: SIGN IN");
                device.WaitFor("alert: Offline: You are currently offline.");
                device.Tap("alert button: OK");
                device.Do("network on");

                device.Type("(Password)", "Password1!");
                device.Tap("button: SIGN IN");
                screen = device.WaitFor("tab: Featured [selected]");
                Assert.Contains("label: Ann", screen);
            }
        }

        [Fact]
        public void SignInWithFacebook_CancelledWithoutToken_TabsWithToken()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                device.WaitFor("Welcome to Ralrevel");
                device.Tap("SIGN IN WITH FACEBOOK");
                device.WaitFor("alert: Facebook Login Canceled: You have canceled your Facebook login attempt.");
            }
            using (var device = new DeviceSession(_fixture.Server, facebookToken: "fb-token-bob"))
            {
                device.WaitFor("Welcome to Ralrevel");
                device.Tap("SIGN IN WITH FACEBOOK");
                Assert.Contains("label: Bob", device.WaitFor("tab: Featured [selected]"));
            }
        }

        [Fact]
        public void CreateAccount_Validates_OpensTerms_RefusesTakenEmail_AndMailsTheLink()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                device.WaitFor("Welcome to Ralrevel");
                device.Tap("span: Sign Up");
                var screen = device.Tap("CREATE ACCOUNT");
                Assert.Equal(3, screen.Split("label: *Required").Length - 1);
                Assert.Contains("OPEN https://www.portal.example/terms-of-use", device.Tap("span: Terms of Use"));
                Assert.Contains("OPEN https://www.portal.example/privacy-policy", device.Tap("span: Privacy Policy"));

                device.Type("(First Name)", "Cara");
                device.Type("(Last Name)", "Diaz");
                device.Type("(Email Address)", "ann@example");
                Assert.Contains("label: *Email is not valid", device.Tap("CREATE ACCOUNT"));
                device.Type("(Email Address)", "ann@example.com");
                device.Tap("CREATE ACCOUNT");
                device.WaitFor("alert: Sign Up Failed!: An account already exists for this e-mail address.");
                device.Tap("alert button: OK");

                Assert.StartsWith($"{_fixture.Server.Url}/set-password?passwordToken=", SignUp(device, NewEmail(), false));
            }
        }

        [Fact]
        public void ForgotPassword_Validates_RefusesUnknownEmail_MailsALink_AndGoesBackToSignIn()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                device.WaitFor("Welcome to Ralrevel");
                var email = NewEmail();
                var first = SignUp(device, email, true);
                device.Tap("Back to Sign In");
                device.Tap("span: Reset");
                Assert.Contains("label: *Required", device.Tap("SEND RESET LINK"));
                device.Type("(Email Address)", "cara@");
                Assert.Contains("label: *Email is not valid", device.Tap("SEND RESET LINK"));
                device.Type("(Email Address)", NewEmail());
                device.Tap("SEND RESET LINK");
                device.WaitFor("alert: Reset password failed!: No account uses this e-mail address.");
                device.Tap("alert button: OK");

                device.Type("(Email Address)", email);
                device.Tap("SEND RESET LINK");
                device.WaitFor("EMAIL SENT");
                Assert.StartsWith($"{_fixture.Server.Url}/set-password?passwordToken=", _fixture.Server.MailLink(email, first));
                Assert.Contains("(LoginPage)", device.Tap("Back to Sign In"));
            }
        }

        [Fact]
        public void CreatePassword_FromTheMailLink_RefusesUnknownToken_Validates_ThenSignsIn()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                device.WaitFor("Welcome to Ralrevel");
                device.Do($"link {_fixture.Server.Url}/set-password?passwordToken={Guid.NewGuid():N}");
                device.Type("(Password)", "Secret1!");
                device.Type("(Confirm Password)", "Secret1!");
                device.Tap("button: SIGN IN");
                device.WaitFor("alert: Create Password Failed!: This password link is not valid or has already been used.");
                device.Tap("alert button: OK");
                device.Tap("span: Sign In");

                device.Do("link " + SignUp(device, NewEmail(), true));
                Assert.Contains("(CreatePasswordPage)", device.Screen);
                Assert.Equal(2, device.Tap("button: SIGN IN").Split("label: *Required").Length - 1);
                device.Type("(Password)", "secret");
                device.Type("(Confirm Password)", "Secret2!");
                var screen = device.Tap("button: SIGN IN");
                Assert.Contains("7 label: *Use at least 8 characters with a number and a symbol", screen);
                Assert.Contains("9 label: Passwords don't match", screen);

                device.Type("(Password)", "Secret1!");
                device.Type("(Confirm Password)", "Secret1!");
                device.Tap("button: SIGN IN");
                Assert.Contains("label: Cara", device.WaitFor("tab: Featured [selected]"));
            }
        }

        // Signs up on the device from Landing (or the Login page) and returns the password link mailed.
        private string SignUp(DeviceSession device, string email, bool fill)
        {
            if (fill)
            {
                device.Tap("span: Sign Up");
                device.Type("(First Name)", "Cara");
                device.Type("(Last Name)", "Diaz");
            }
            device.Type("(Email Address)", email);
            device.Tap("CREATE ACCOUNT");
            device.WaitFor("CONFIRM YOUR EMAIL");
            return _fixture.Server.MailLink(email);
        }

        private static string NewEmail() => $"u{Guid.NewGuid():N}@example.com";
    }
}
