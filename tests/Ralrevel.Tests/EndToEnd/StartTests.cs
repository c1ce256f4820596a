/*
 * Checks that a fresh device passes through the splash screen to the landing page and that the
 * login page runs the custom entry renderer.
 */
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.EndToEnd
{
    [Collection("Server")]
    public class StartTests
    {
        private readonly ServerFixture _fixture;

        public StartTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Device_StartsOnLanding_WithServerContent_AndRenderers()
        {
            using (var device = new DeviceSession(_fixture.Server))
            {
                var screen = device.WaitFor("Welcome to Ralrevel");
                // The splash screen is gone by now, so its presence is checked in the log instead
                // of the screen.
                Assert.Contains("(SplashScreenPage)", device.Log);
                Assert.Contains("(LandingPage)", screen);
                screen = device.Tap("button: SIGN IN");
                Assert.Contains("(LoginPage)", screen);
                Assert.Contains("renderer RalrevelEntryRenderer for Entry", screen);
            }
        }
    }
}
