/*
 * Cached settings-page content: six link addresses that AccountSummaryPageModel copies into its
 * read-only properties.
 */
namespace Ralrevel.Shared.Models.Settings
{
    using System;

    using Core.Caching.Models;

    public class SettingsPageCacheModel : BaseCacheModel
    {
        /// <summary>
        /// The same fixed Guid for every instance, parsed from the literal on each read.
        /// </summary>
        public override Guid Id => Guid.Parse("7f352240-eda2-4fc6-b3d9-a1167b1516b0");

        public string TermOfUseUrl { get; set; }

        public string PrivacyPolicyUrl { get; set; }

        public string YouTubeUrl { get; set; }

        public string FacebookUrl { get; set; }

        public string TwitterUrl { get; set; }

        public string InstagramUrl { get; set; }
    }
}
