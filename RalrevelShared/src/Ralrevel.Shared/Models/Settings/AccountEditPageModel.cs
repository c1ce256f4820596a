/*
 * Holds the editable account form: name, email, postcode, city and first street line are
 * validation field objects, while the second street line and the chosen country and state are
 * plain strings. The country and state lists start null and must be set by whoever fills the page.
 */
namespace Ralrevel.Shared.Models.Settings
{
    using System.Collections.Generic;

    using Core.Validation;
    using Core.Validation.Objects;

    public class AccountEditPageModel : ValidatablePageModel
    {
        public NonEmptyStringField FirstName { get; set; }

        public NonEmptyStringField LastName { get; set; }

        public UsernameValidatableField Email { get; set; }

        public NonEmptyStringField Postcode { get; set; }

        public NonEmptyStringField City { get; set; }

        public NonEmptyStringField StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string SelectedCountry { get; set; }

        public string SelectedState { get; set; }

        public List<string> AllCountries { get; set; }

        public List<string> States { get; set; }

        /// <summary>
        /// Each wrapped field is created here, so the form never binds to a null field object.
        /// </summary>
        public AccountEditPageModel()
        {
            FirstName = new NonEmptyStringField();
            LastName = new NonEmptyStringField();
            StreetAddress1 = new NonEmptyStringField();
            Email = new UsernameValidatableField();
            Postcode = new NonEmptyStringField();
            City = new NonEmptyStringField();
        }
    }
}
