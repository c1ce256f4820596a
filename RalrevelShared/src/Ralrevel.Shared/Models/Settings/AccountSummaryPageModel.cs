/*
 * Shows the account summary: the four user fields are set after construction, while the six link
 * addresses are copied once from the settings cache model and cannot change afterwards.
 */
namespace Ralrevel.Shared.Models.Settings
{
    public class AccountSummaryPageModel
    {
        public string FullName { get; set; }

        public string Email { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        public string TermsOfUseUrl { get; }

        public string PrivacyPolicyUrl { get; }

        public string YouTubeUrl { get; }

        public string FacebookUrl { get; }

        public string TwitterUrl { get; }

        public string InstagramUrl { get; }

        /// <summary>
        /// The cache model must not be null; its fields are read with no check, so null would throw
        /// here.
        /// </summary>
        public AccountSummaryPageModel(SettingsPageCacheModel cachingModel)
        {
            TermsOfUseUrl = cachingModel.TermOfUseUrl;
            PrivacyPolicyUrl = cachingModel.PrivacyPolicyUrl;
            YouTubeUrl = cachingModel.YouTubeUrl;
            FacebookUrl = cachingModel.FacebookUrl;
            TwitterUrl = cachingModel.TwitterUrl;
            InstagramUrl = cachingModel.InstagramUrl;
        }
    }
}
