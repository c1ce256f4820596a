/*
 * End-to-end tests of the Featured, Watch, Speakers and Support tabs against the server's content.
 * SignedIn logs in with fixed credentials and waits for the Featured page. Sso builds a regex for
 * an OPEN line carrying a 32-hex-digit token and an encoded return URL. Some tests edit the served
 * content through the StandInServer callback to force a state, such as a livestream that is
 * pending or already live, or a talk that is already past.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.EndToEnd
{
    [Collection("Server")]
    public class TabsTests
    {
        private readonly ServerFixture _fixture;

        public TabsTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Featured_ShowsCarouselAndSlider_AndLinksOpenWithSso()
        {
            using (var device = SignedIn(_fixture.Server))
            {
                // Singleline lets .* span lines, so this checks that the sections appear in this
                // order.
                Assert.Matches(new Regex("A SEASON OF HOPE.*SPEAKING THIS WEEK.*label: Grace Holt.*label: NEW.*HOPE FOR EVERY SEASON.*button: ORDER NOW.*" +
                    "SPRING RETREAT.*label: Explore More.*Worship Music.*Kids Ministry.*Ways To Give", RegexOptions.Singleline), device.Screen);
                var sso = $"OPEN {_fixture.Server.Url}/lwc/mobile/sso?email=ann%40example.com&token=";
                // The Kids Ministry line is read while Featured is on screen, before READ MORE is
                // tapped.
                var kids = device.Line("tap: Kids Ministry");
                Assert.Matches(Sso(sso, "https%3a%2f%2fwww.portal.example%2fseries%2fhope"), device.Tap("button: READ MORE"));
                Assert.Matches(Sso(sso, "https%3a%2f%2fwww.portal.example%2fkids"), device.Do($"tap {kids}"));
            }
        }

        [Fact]
        public void Watch_PendingShowsCountdownAndReplay_ReadMoreToggles_FullScreenCloses_LiveShowsTheStream()
        {
            // 135 minutes is 2 h 15 min, yet the countdown is expected to read 0 days, 2 hours, 14
            // minutes.
            using (var server = new StandInServer(c => c["Sitecore"]["Livestream"]["StartsInMinutes"] = 135))
            using (var device = SignedIn(server))
            {
                device.Do($"tab {device.Line("tab: Watch")}");
                var screen = device.WaitFor("label: Countdown To");
                // Each line after the first starts with a number, matched by \d+; carriage returns
                // are removed so \n matches.
                Assert.Matches(@"label: 0\n\d+ label: Day\n\d+ label: 2\n\d+ label: Hours\n\d+ label: 14\n\d+ label: Minutes", screen.Replace("\r", ""));
                // While pending, the page shows last week's replay and a notice that the next
                // service starts soon.
                Assert.Matches(new Regex("VideoPlayer: .*/last-week-replay/.*label: Last week's service.*label: NEXT SERVICE STARTS SOON", RegexOptions.Singleline), screen);
                Assert.Contains("label: Read Less", device.Tap("tap: Read More"));
                Assert.Contains("label: Read More", device.Tap("tap: Read Less"));
                Assert.Matches(@"\(FullScreenVideoPopup\)\n\d+ VideoPlayer: .*/last-week-replay/", device.Tap("icon_fullscreen").Replace("\r", ""));
                Assert.Contains("(WatchPage)", device.Tap("icon_close"));
            }
            // A negative start time puts the livestream in the live state.
            using (var server = new StandInServer(c => c["Sitecore"]["Livestream"]["StartsInMinutes"] = -1))
            using (var device = SignedIn(server))
            {
                var screen = device.Do($"tab {device.Line("tab: Watch")}");
                Assert.Matches(new Regex("icon_play.*label: Streaming now.*label: WE ARE LIVE", RegexOptions.Singleline), screen);
                Assert.Matches("VideoPlayer: .*/sunday-live/", device.Tap("icon_play"));
                // After 5500 ms the live page still shows no countdown.
                Assert.DoesNotContain("Countdown To", device.Do("wait 5500"));
            }
        }

        [Fact]
        public void Speakers_ShowUpcomingTalksByDay_AndReload()
        {
            // The first talk is replaced with one two minutes in the past. Its Day is the date
            // offset, 0 or -1 if the two minutes cross UTC midnight, so the talk is already over
            // and must not be listed.
            var past = DateTime.UtcNow.AddMinutes(-2);
            using (var server = new StandInServer(c => c["Sitecore"]["SpeakerSchedule"]["Talks"][0].Replace(new JObject
                { ["Day"] = (past.Date - DateTime.UtcNow.Date).Days, ["TimeUtc"] = past.ToString("HH:mm"), ["DisplayName"] = "Late Night Prayer", ["Speaker"] = "daniel" })))
            using (var device = SignedIn(server))
            {
                var screen = device.Do($"tab {device.Line("tab: Speakers")}");
                var chicago = TimeZoneInfo.FindSystemTimeZoneById("America/Chicago");
                string Day(int day) => DateTime.UtcNow.Date.AddDays(day).ToString("dddd, MMMM dd");
                // Converts a UTC time on a day offset into Chicago time in "hh:mm tt" form; for
                // example 15:00 UTC under UTC-5 gives "10:00 AM".
                string Time(int day, string utc) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow.Date.AddDays(day).Add(TimeSpan.Parse(utc)), chicago).ToString("hh:mm tt");
                // Each part is escaped and joined with .*, so the days, speakers, times and titles
                // must appear in this order; entries without a time are matched by name and title
                // only.
                var expected = string.Join(".*", new[]
                {
                    Day(1), "GRACE HOLT", Time(1, "15:00"), "Morning Worship", Time(1, "18:30"), "Bible Study", "DANIEL OKAFOR", Time(1, "23:00"), "Evening Prayer",
                    Day(2), "DANIEL OKAFOR", "Morning Worship", "MIRIAM VANCE", Time(2, "20:00"), "Family Night",
                    Day(3), "GRACE HOLT", "Youth Service", "MIRIAM VANCE", "Healing Service"
                }.Select(Regex.Escape));
                Assert.Matches(new Regex(expected, RegexOptions.Singleline), screen);
                Assert.DoesNotContain("Late Night Prayer", screen);

                // After refresh the refresh control is still on its own line and the same schedule
                // is shown.
                screen = device.Tap("refresh");
                Assert.Contains(" refresh\n", screen.Replace("\r", ""));
                Assert.Matches(new Regex(expected, RegexOptions.Singleline), screen);
            }
        }

        [Fact]
        public void Support_ShowsSitecoreContent_AndDonateOpensWithSso()
        {
            using (var device = SignedIn(_fixture.Server))
            {
                var screen = device.Do($"tab {device.Line("tab: Support")}");
                Assert.Matches(new Regex("label: Support Ralrevel.*label: Your gift keeps the services streaming.*label: Volunteers preparing the Sunday broadcast.*" +
                    "label: Donate Now.*label: Donations are tax-deductible.*label: Ralrevel is listener supported", RegexOptions.Singleline), screen);
                Assert.Matches(Sso($"OPEN {_fixture.Server.Url}/lwc/mobile/sso?email=ann%40example.com&token=", "https%3a%2f%2fwww.portal.example%2fdonate"),
                    device.Tap("tap: icon_give"));
            }
        }

        /// <summary>
        /// The token must be exactly 32 lowercase hex digits, and \r?\n makes the return URL end
        /// the line.
        /// </summary>
        private static string Sso(string prefix, string returnUrl) => Regex.Escape(prefix) + "[0-9a-f]{32}&returnUrl=" + Regex.Escape(returnUrl) + "\r?\n";

        /// <summary>
        /// Signs in by email with fixed credentials and returns once the Featured page is shown;
        /// the caller disposes the session.
        /// </summary>
        private static DeviceSession SignedIn(StandInServer server)
        {
            var device = new DeviceSession(server);
            device.WaitFor("(LandingPage)");
            device.Tap("button: SIGN IN");
            device.Type("(Email Address)", "ann@example.com");
            device.Type("(Password)", "Password1!");
            device.Tap("button: SIGN IN");
            device.WaitFor("(FeaturedPage)");
            return device;
        }
    }
}
