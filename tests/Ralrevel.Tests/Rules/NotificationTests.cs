/*
 * Checks the notification queue and the App's handler for it. The first test shows that a second
 * message is held back until NotificationClosed is called. The second test runs the real App and
 * captures the alerts Xamarin.Forms sends through MessagingCenter. It answers each alert by
 * completing its Result. A declined confirmation must leave the page in place, an accepted one
 * must navigate away, and an accepted error with closeApp must finish the activity. Until and
 * Alert poll for these outcomes, which happen on other threads.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Autofac;
using Ralrevel.Droid;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Models.Notifications;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Notifications.Enums;
using Ralrevel.Shared.Views.Settings;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class NotificationTests
    {
        private readonly ServerFixture _fixture;

        public NotificationTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Queue_ShowsOneMessageUntilTheOpenOneIsClosed()
        {
            var notifications = _fixture.NewContainer().Resolve<INotificationService>();
            var shown = new BlockingCollection<NotificationQueueMessageModel>();
            notifications.MessageReceived += (s, e) => shown.Add(e.Message);
            notifications.AddInformationNotification("First", "one");
            notifications.AddWarningNotification("Second", "two");

            // A blocking collection accepts events from any thread, and the five-second wait
            // covers delivery that happens asynchronously.
            Assert.True(shown.TryTake(out var first, 5000));
            Assert.Equal(("First", NotificationMessageType.Information), (first.Title, first.MessageType));
            // Nothing arriving within 300 ms shows the warning is held while the first message is
            // still open.
            Assert.False(shown.TryTake(out _, 300));
            notifications.NotificationClosed();
            Assert.True(shown.TryTake(out var second, 5000));
            Assert.Equal(("Second", NotificationMessageType.Warning), (second.Title, second.MessageType));
        }

        // App's handler shows each message as an alert, answers the confirmation's callback and closes the app when asked.
        [Fact]
        public void AppHandler_AnswersConfirmations_AndClosesTheApp()
        {
            if (!(Application.Current is App))
                new App(new AndroidBootstrap());
            var notifications = App.Container.Resolve<INotificationService>();
            var alerts = new BlockingCollection<AlertArguments>();
            // Collects the alerts Page.DisplayAlert sends on this MessagingCenter signal, keyed to
            // this test instance; the subscription is removed in finally.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            try
            {
                // a message another test left open would hold the queue
                notifications.NotificationClosed();
                var page = ResetPasswordPage.Instance;
                var navigation = new NavigationPage(new ContentPage());
                // The page is pushed onto a navigation stack so that a later pop can be seen
                // through CurrentPage; the push is not awaited.
                navigation.PushAsync(page);

                notifications.AddConfirmationNotification("Discard?", "Sure?", page.ViewModel, "OK", "Cancel");
                notifications.AddConfirmationNotification("Discard?", "Sure?", page.ViewModel, "OK", "Cancel");
                // Declining the first of two identical confirmations must keep the page current;
                // accepting the second must navigate away from it.
                Alert(alerts, "Discard?").Result.SetResult(false);
                var second = Alert(alerts, "Discard?");
                Assert.Same(page, navigation.CurrentPage);
                second.Result.SetResult(true);
                Assert.True(Until(() => navigation.CurrentPage != page));

                // A new activity is installed as ApplicationActivity so the test can watch its
                // IsFinishing flag; it must stay false until the error alert is accepted.
                var activity = new MainActivity();
                MainActivity.ApplicationActivity = activity;
                notifications.AddErrorNotification("Broken", "Closing", new InvalidOperationException(), closeApp: true);
                Assert.False(activity.IsFinishing);
                Alert(alerts, "Broken").Result.SetResult(true);
                Assert.True(Until(() => activity.IsFinishing));
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            }
        }

        // App's handler goes on after the alert's answer on a pool thread.
        private static bool Until(Func<bool> condition)
        {
            // Polls up to 50 times at 100 ms, about five seconds, then checks once more so the
            // result reflects the latest state.
            for (var i = 0; i < 50 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        // The next alert with the title; others shown meanwhile are dismissed.
        private static AlertArguments Alert(BlockingCollection<AlertArguments> alerts, string title)
        {
            // Each wait lasts up to five seconds; if no alert arrives in time, the search ends
            // with a TimeoutException.
            while (alerts.TryTake(out var alert, 5000))
            {
                if (alert.Title == title)
                    return alert;
                // TrySetResult does nothing for an alert that was already answered.
                alert.Result.TrySetResult(false);
            }
            throw new TimeoutException($"No alert {title}");
        }
    }
}
