/*
 * Checks the SSO link built from the user service's credentials. Signed out, the return URL passes
 * through unchanged. Signed in through the WithFacebook login, the link carries the user's email
 * and a token. The full redirect URL must hold exactly the keys email, token and returnUrl, and
 * its return URL must decode back to the original. After Logout the URL is plain again.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.User;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class SsoTests
    {
        private readonly ServerFixture _fixture;

        public SsoTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task SsoLink_IsForTheSignedInUser_WithTheReturnUrlEncoded_AndPlainWhenSignedOut()
        {
            const string give = "https://www.portal.example/give?fund=missions&amount=25";
            var users = _fixture.NewContainer().Resolve<IUserService>();
            var signedOut = await users.GetSsoCredentials();
            Assert.False(signedOut.IsSuccess);
            Assert.Equal(give, signedOut.GetSsoEndpoint(give));

            Assert.True((await users.CrmLogin(CrmLoginModel.WithFacebook("fb-token-bob"), false)).IsSuccess);
            var credentials = await users.GetSsoCredentials();
            var endpoint = credentials.GetSsoEndpoint(give);
            // The relative endpoint is expected with the @ of the email percent-encoded as %40.
            Assert.StartsWith("/lwc/mobile/sso?email=bob%40example.com&token=", endpoint);
            var query = HttpUtility.ParseQueryString(new Uri(await users.RedirectUrlWithSso(this, give)).Query);
            Assert.Equal(new[] { "email", "token", "returnUrl" }, query.AllKeys);
            Assert.Equal(("bob@example.com", give), (query["email"], query["returnUrl"]));

            await users.Logout();
            Assert.Equal(give, await users.RedirectUrlWithSso(this, give));
        }
    }
}
