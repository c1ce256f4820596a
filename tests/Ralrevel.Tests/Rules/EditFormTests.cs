/*
 * Checks that the shared form controls route Save and Cancel only to the edit view model whose
 * mode matches the event's EditModeEnum. The account and reset-password view models are resolved
 * from one container and register their events on it. The effect of Save is seen through field
 * validity. The effect of Cancel is seen through the confirmation messages that reach the
 * notification service.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.ViewModels.Settings;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class EditFormTests
    {
        private readonly ServerFixture _fixture;

        public EditFormTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        // The title bar's Save/Cancel go through one shared IFormControls; each edit page acts only on its own mode.
        [Fact]
        public async Task SaveAndCancel_ActOnlyOnTheEditPageOfTheirMode()
        {
            if (!(Application.Current is App))
                new App(new AndroidBootstrap());
            var container = _fixture.NewContainer();
            var account = container.Resolve<AccountEditViewModel>();
            var reset = container.Resolve<ResetPasswordViewModel>();
            // The account model starts empty, so a Save that reaches it must fail FirstName
            // validation; the reset model is built by InitializeViewModelData and its
            // CurrentPassword is likewise expected to fail once saved.
            account.Model = new AccountEditPageModel();
            await reset.InitializeViewModelData(null);
            // Events are registered only after both models exist, since Save validates the model.
            account.RegisterEvents();
            reset.RegisterEvents();
            var forms = container.Resolve<IFormControls>();

            // Mode None must reach neither page, so both fields stay valid; each later Save must
            // change only its own page's field.
            forms.Save(this, new FormControlEventArgs(EditModeEnum.None));
            Assert.True(account.Model.FirstName.IsValid);
            Assert.True(reset.Model.CurrentPassword.IsValid);
            forms.Save(this, new FormControlEventArgs(EditModeEnum.AccountEdit));
            Assert.False(account.Model.FirstName.IsValid);
            Assert.True(reset.Model.CurrentPassword.IsValid);
            forms.Save(this, new FormControlEventArgs(EditModeEnum.ResetPassword));
            Assert.False(reset.Model.CurrentPassword.IsValid);

            var confirmations = new BlockingCollection<string>();
            var notifications = container.Resolve<INotificationService>();
            // Each confirmation is recorded and then closed, because the queue shows the next
            // message only after the open one is closed.
            notifications.MessageReceived += (s, e) =>
            {
                confirmations.Add(e.Message.Accept);
                notifications.NotificationClosed();
            };
            forms.Cancel(this, new FormControlEventArgs(EditModeEnum.None));
            forms.Cancel(this, new FormControlEventArgs(EditModeEnum.ResetPassword));
            forms.Cancel(this, new FormControlEventArgs(EditModeEnum.AccountEdit));
            // Cancel with None produces no confirmation, so exactly two arrive in Cancel order:
            // the reset page's with accept text OK, then the account page's with Yes.
            Assert.True(confirmations.TryTake(out var first, TimeSpan.FromSeconds(10)));
            Assert.True(confirmations.TryTake(out var second, TimeSpan.FromSeconds(10)));
            Assert.Equal(("OK", "Yes"), (first, second));
        }
    }
}
