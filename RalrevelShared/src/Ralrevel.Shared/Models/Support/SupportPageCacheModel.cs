/*
 * Cached support-page content: titles, images, donation button text, link and notice, and a
 * description. All are strings that SupportPageModel copies unchanged.
 */
namespace Ralrevel.Shared.Models.Support
{
    using System;

    using Core.Caching.Models;

    public class SupportPageCacheModel : BaseCacheModel
    {
        /// <summary>
        /// Fixed for every instance and parsed from the literal on each read.
        /// </summary>
        public override Guid Id => Guid.Parse("f6d10d73-bc48-401c-9bdf-fe6e9189821b");

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string BackgroundImageUrl { get; set; }

        public string ImageUrl { get; set; }

        public string ImageDescription { get; set; }

        public string ButtonText { get; set; }

        public string DonationUrl { get; set; }

        public string DonationNotice { get; set; }

        public string BottomImageUrl { get; set; }

        public string Description { get; set; }
    }
}
