/*
 * End-to-end checks of app start-up, the landing page, app links, alert queueing and resume. Each
 * test drives a DeviceSession against a StandInServer and asserts on the screen text that its
 * WaitFor, Tap and Do calls return. Most tests build their own server so they can dispose it
 * mid-test or edit its content. The StandInServer callback mutates the content JObject before it
 * is served, and the Item helper finds a named item's Fields in that content. One test uses the
 * shared fixture server.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.EndToEnd
{
    /// <summary>
    /// xUnit runs every class in the "Server" collection with the one shared ServerFixture and
    /// never in parallel with each other, so the fixture server's state is not raced.
    /// </summary>
    [Collection("Server")]
    public class AppTests
    {
        private readonly ServerFixture _fixture;

        public AppTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Start_LandingOrStickyTabs_CacheOutlivesTheServer_AlertWhenNothingCached()
        {
            // Declared outside the using so the later sessions can still pass this server after it
            // has been disposed.
            var server = new StandInServer();
            string data;
            using (server)
            {
                using (var device = new DeviceSession(server, facebookToken: "fb-token-bob"))
                {
                    device.WaitFor("Welcome to Ralrevel");
                    device.Tap("SIGN IN WITH FACEBOOK");
                    // Keeping the data directory lets later sessions start with the sign-in and
                    // cached content from this one.
                    data = device.DataDirectory;
                }
                // Reusing the data directory while the server is still up opens straight onto the
                // Featured tab with the signed-in name, skipping the landing page.
                using (var device = new DeviceSession(server, data))
                    Assert.Contains("label: Bob", device.WaitFor("tab: Featured [selected]"));
            }
            // The server is disposed by now, so reaching the landing page with its text shows the
            // cached content is used; the larger second argument gives WaitFor more time because
            // sync has to fail first.
            using (var device = new DeviceSession(server, data))
                Assert.Contains("label: Welcome to Ralrevel", device.WaitFor("(LandingPage)", 40));
            // No data directory and no server means nothing is cached, so the sync error alert
            // shows while the splash screen is still up.
            using (var device = new DeviceSession(server))
                Assert.Contains("(SplashScreenPage)", device.WaitFor("alert: ERROR: Data could not be synchronized", 40));
        }

        [Fact]
        public void Landing_ShowsSitecoreText_RegistersAppLinks_AndItsButtonsLead()
        {
            // Replaces the Landing item's Title before serving, so the expected label proves the
            // landing text comes from the server.
            using (var server = new StandInServer(c => Item(c, "Landing")["Title"] = "Hello from Sitecore"))
            using (var device = new DeviceSession(server))
            {
                Assert.Contains("label: Watch the live services", device.WaitFor("label: Hello from Sitecore"));
                // Each path must be logged as its own APPLINK line; carriage returns are stripped
                // so the "\n" matches whatever line endings the log uses.
                foreach (var path in new[] { "/set-password", "/lwc/mobile/share", "/livestream", "/schedule" })
                    Assert.Contains($"APPLINK {server.Url}{path}\n", device.Log.Replace("\r", ""));
                // This session is given no Facebook token, so the Facebook sign-in ends in the
                // cancel alert.
                Assert.Contains("alert: Facebook Login Canceled", device.Tap("SIGN IN WITH FACEBOOK"));
                device.Tap("alert button: OK");
                Assert.Contains("(CreateAccountPage)", device.Tap("span: Sign Up"));
            }
        }

        [Fact]
        public void AppLinks_OpenTheirTabs_WhenSignedIn()
        {
            var url = _fixture.Server.Url;
            using (var device = new DeviceSession(_fixture.Server, facebookToken: "fb-token-ann"))
            {
                device.WaitFor("(LandingPage)");
                // Before sign-in, an app link leaves the app on the landing page.
                Assert.Contains("(LandingPage)", device.Do($"link {url}/schedule"));
                device.Tap("SIGN IN WITH FACEBOOK");
                // After sign-in, the schedule link selects the Speakers tab.
                Assert.Contains("tab: Speakers [selected]", device.Do($"link {url}/schedule"));
                device.Tap("tab: Watch");
                device.WaitFor("icon_fullscreen");
                device.Tap("icon_fullscreen");
                // Closing the full-screen popup returns to the Watch tab, which stays selected.
                Assert.Contains("tab: Watch [selected]", device.Tap("icon_close"));
                Assert.Contains("tab: Watch [selected]", device.Do($"link {url}/livestream"));
                device.Tap("tab: Featured");
                // The share link opens the Watch tab as well, even from Featured.
                Assert.Contains("tab: Watch [selected]", device.Do($"link {url}/lwc/mobile/share"));
            }
        }

        [Fact]
        public void Alerts_ShowOneAtATime_AndConfirmationsAnswer()
        {
            using (var server = new StandInServer())
            using (var device = new DeviceSession(server, facebookToken: "fb-token-ann"))
            {
                device.WaitFor("(LandingPage)");
                device.Tap("SIGN IN WITH FACEBOOK");
                device.Tap("tab: Settings");
                // Unticking asks for confirmation first; No leaves the box ticked and Yes unticks
                // it.
                Assert.Contains("alert: Unsubscribe?", device.Tap("tap: checkbox_selected"));
                Assert.Contains("tap: checkbox_selected", device.Tap("alert button: No"));
                device.Tap("tap: checkbox_selected");
                Assert.Contains("tap: checkbox_default", device.Tap("alert button: Yes"));
                // While offline, subscribing raises both a Subscribed alert and an Offline alert.
                // Only the first is on screen, the Offline one appears after OK, and a second OK
                // leaves no alert.
                device.Do("network off");
                var screen = device.Tap("tap: checkbox_default");
                Assert.Contains("alert: Subscribed", screen);
                Assert.DoesNotContain("alert: Offline", screen);
                Assert.Contains("alert: Offline: You are currently offline.", device.Tap("alert button: OK"));
                Assert.DoesNotContain("alert:", device.Tap("alert button: OK"));
            }
        }

        [Fact]
        public void Resume_Resyncs_OfflineWarns_AndTitlebarActs()
        {
            // The variable is reassigned to a new server mid-test, so try/finally disposes
            // whichever server is current rather than the first one.
            var server = new StandInServer();
            try
            {
                using (var device = new DeviceSession(server, facebookToken: "fb-token-bob"))
                {
                    device.WaitFor("(LandingPage)");
                    device.Tap("SIGN IN WITH FACEBOOK");
                    // The title bar icons and greeting each act: watch selects Watch, share logs a
                    // SHARE line, and the greeting selects Settings.
                    Assert.Contains("tab: Watch [selected]", device.Tap("tap: icon_watch_live"));
                    Assert.Contains($"SHARE {server.Url}/lwc/mobile/share", device.Tap("tap: icon_share"));
                    Assert.Contains("tab: Settings [selected]", device.Tap("tap: Hello,"));
                    device.Do("network off");
                    // Opening account edit while offline shows the Offline alert instead of the
                    // edit page.
                    Assert.Contains("alert: Offline", device.Tap("tap: account_country"));
                    device.Tap("alert button: OK");
                    device.Do("network on");
                    device.Tap("tap: account_country");
                    // Cancel on the edit page asks before leaving, No stays on the page, and Save
                    // then confirms with Account Saved.
                    Assert.Contains("alert: Discard Unsaved Changes?", device.Tap("tap: Cancel"));
                    Assert.Contains("(AccountEditPage)", device.Tap("alert button: No"));
                    Assert.Contains("alert: Account Saved", device.Tap("tap: Save"));
                    device.Tap("alert button: OK");

                    // The app is put to sleep before the server is swapped for one on the same
                    // port, so the app's stored URL still reaches it.
                    device.Do("sleep");
                    server.Dispose();
                    server = new StandInServer(c => Item(c, "Support")["Title"] = "Support Us Today", new Uri(server.Url).Port);
                    // Before resume the app still shows the Support content it already holds; only
                    // after resume does the new title appear.
                    Assert.DoesNotContain("Support Us Today", device.Tap("tab: Support"));
                    device.Tap("tab: Featured");
                    device.Do("resume");
                    Assert.Contains("label: Support Us Today", device.Tap("tab: Support"));
                }
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// Returns the Fields of the first item whose Name matches; First throws if no item has
        /// that name.
        /// </summary>
        private static JToken Item(JObject content, string name) => content["Sitecore"]["Items"].First(i => (string)i["Name"] == name)["Fields"];
    }
}
