/*
 * Checks the validation attributes on page models and the error texts they produce. The
 * constructor calls Configure on the shared server. xUnit then runs InitializeAsync before each
 * test, which loads and syncs the app's cache strategy. The tests validate a login model and a
 * create-password model with complexity and comparison rules. A further model has a Comparable
 * attribute naming a property it does not have.
 */
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.Validation;
using Ralrevel.Shared.Core.Validation.Attributes;
using Ralrevel.Shared.Core.Validation.Objects;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class ValidationTests : IAsyncLifetime
    {
        /// <summary>
        /// Expected texts; when both required and email rules fail, they are listed in that order.
        /// </summary>
        private const string Required = "*Required";
        private const string InvalidEmail = "*Email is not valid";
        private const string Complexity = "*Use at least 8 characters with a number and a symbol";

        public ValidationTests(ServerFixture fixture)
        {
            fixture.Server.Configure();
        }

        // The rules read their messages from the app's cache strategy, synced from Sitecore as the splash screen does.
        public async Task InitializeAsync()
        {
            if (!(Application.Current is App))
                new App(new AndroidBootstrap());
            var cacheStrategy = App.Container.Resolve<ICacheStrategy>();
            await cacheStrategy.Load();
            await cacheStrategy.Sync();
        }

        public Task DisposeAsync() => Task.CompletedTask;

        [Fact]
        public void LoginFields_NeedAValueAndAnEmail_AndErrorsResetBetweenValidations()
        {
            var model = new LoginPageModel();
            Assert.False(model.Validate());
            // An empty username fails both the required and email rules, while the password fails
            // only required.
            Assert.Equal(new[] { Required, InvalidEmail }, model.Username.Errors);
            Assert.Equal(new[] { Required }, model.Password.Errors);

            // An address without a domain suffix must fail the email rule alone; the earlier
            // Required error must not remain.
            model.Username.Value = "ann@example";
            model.Password.Value = "x";
            Assert.False(model.Validate());
            Assert.Equal(new[] { InvalidEmail }, model.Username.Errors);
            Assert.True(model.Password.IsValid);

            model.Username.Value = "ann@example.com";
            Assert.True(model.Validate());
            Assert.Empty(model.Username.Errors);
        }

        [Fact]
        public void CreatePassword_NeedsAComplexPassword_ThatTheComparableConfirmationMatches()
        {
            var model = new CreatePasswordPageModel { Token = "token" };
            // password1 has a digit but no symbol, so it fails complexity, and it differs from the
            // confirmation, so the comparison fails too.
            model.Password.Value = "password1";
            model.ConfirmPassword.Value = "Secret1!";
            Assert.False(model.Validate());
            Assert.Equal(new[] { Complexity }, model.Password.Errors);
            Assert.Equal(new[] { "Passwords don't match" }, model.ConfirmPassword.Errors);

            model.Password.Value = "Secret1!";
            Assert.True(model.Validate());
            Assert.True(model.ConfirmPassword.IsValid);

            // Comparable names Passwords, which this model does not have, so Validate is expected
            // to throw.
            Assert.Throws<InvalidComparableAttributeException>(() => new MisnamedComparable().Validate());
        }

        private class MisnamedComparable : ValidatablePageModel
        {
            [Comparable("Passwords", "Passwords don't match")]
            public PasswordValidatableField Confirm { get; set; } = new PasswordValidatableField();
        }
    }
}
