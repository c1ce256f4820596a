/*
 * Checks that the app's visual state is derived from the current tab or page together with the
 * streaming state, and that ViewStateChanged fires only when that derived value changes. The test
 * builds the real App so MainPage's tabs exist. It resolves the application state and streaming
 * processor from one fresh container. It then replays tab moves mixed with streaming starts and
 * stops, and compares the states it recorded.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Services.Streaming.Interface;
using Ralrevel.Shared.Views;
using Ralrevel.Shared.Views.Settings;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class ApplicationStateTests
    {
        private readonly ServerFixture _fixture;

        public ApplicationStateTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void VisualState_FollowsTabAndStreaming_RaisedOnlyOnChange()
        {
            // App is constructed only when Application.Current is not already one, so test classes
            // in the same process share a single app instance.
            if (!(Application.Current is App))
                new App(new AndroidBootstrap());
            var container = _fixture.NewContainer();
            var state = container.Resolve<IApplicationState>();
            var streaming = container.Resolve<IStreamingProcessor>();
            var raised = new List<VisualStates>();
            state.ViewStateChanged += (s, e) => raised.Add(e.NewState);
            var tabs = MainPage.Instance.Children.Cast<NavigationPage>().Select(p => (ITabPage)p.RootPage).ToList();

            state.MoveToPage(tabs[0]);
            streaming.StreamingStart();
            state.MoveToPage(tabs[2]);
            state.MoveToPage(tabs[1]);
            streaming.StreamingStop();
            state.MoveToPage(tabs[4]);
            streaming.StreamingStart();
            state.MoveToPage(AccountEditPage.Instance);
            state.ClearNavigationState();

            // Nine steps produce only six states: any step that leaves the derived state as it was
            // must raise no event at all.
            Assert.Equal(new[]
            {
                VisualStates.Streaming, VisualStates.Sharing, VisualStates.ProfilePending, VisualStates.ProfileStreaming,
                VisualStates.Editing, VisualStates.Streaming
            }, raised);
            Assert.Equal((NavigationStates.Default, StreamingStates.Streaming), (state.NavigationState, state.StreamingState));
        }
    }
}
