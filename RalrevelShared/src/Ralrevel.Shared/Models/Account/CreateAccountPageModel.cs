/*
 * Sign-up form model. ValidatablePageModel validates FirstName, LastName and Username, while the
 * two URL strings are copied from the settings cache model and are not validated.
 */
using Ralrevel.Shared.Core.Validation;
using Ralrevel.Shared.Core.Validation.Objects;
using Ralrevel.Shared.Models.Settings;

namespace Ralrevel.Shared.Models.Account
{
    public class CreateAccountPageModel : ValidatablePageModel
    {
        public NonEmptyStringField FirstName { get; set; }
        public NonEmptyStringField LastName { get; set; }
        public UsernameValidatableField Username { get; set; }
        public string TermOfUseUrl { get; }
        public string PrivacyPolicyUrl { get; }
        public CreateAccountPageModel(SettingsPageCacheModel cachingModel)
        {
            Username = new UsernameValidatableField();
            FirstName = new NonEmptyStringField();
            LastName = new NonEmptyStringField();
            // cachingModel must not be null, since it is read directly here.
            TermOfUseUrl = cachingModel.TermOfUseUrl;
            PrivacyPolicyUrl = cachingModel.PrivacyPolicyUrl;
        }
    }
}
