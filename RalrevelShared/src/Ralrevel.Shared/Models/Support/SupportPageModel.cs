/*
 * Read-only view of the support page, filled once from the cache model. All ten values are copied
 * as they are, with no parsing or defaults, so a null in the cache stays null on the page.
 */
namespace Ralrevel.Shared.Models.Support
{
    public class SupportPageModel
    {
        public string Title { get; }

        public string Subtitle { get; }

        public string BackgroundImageUrl { get; }

        public string ImageUrl { get; }

        public string ImageDescription { get; }

        public string ButtonText { get; }

        public string DonationUrl { get; }

        public string DonationNotice { get; }

        public string BottomImageUrl { get; }

        public string Description { get; }

        /// <summary>
        /// The cache model must not be null, since each field is read from it without a check.
        /// </summary>
        public SupportPageModel(SupportPageCacheModel cachingModel)
        {
            Title = cachingModel.Title;
            Subtitle = cachingModel.Subtitle;
            BackgroundImageUrl = cachingModel.BackgroundImageUrl;
            ImageUrl = cachingModel.ImageUrl;
            ImageDescription = cachingModel.ImageDescription;
            ButtonText = cachingModel.ButtonText;
            DonationUrl = cachingModel.DonationUrl;
            DonationNotice = cachingModel.DonationNotice;
            BottomImageUrl = cachingModel.BottomImageUrl;
            Description = cachingModel.Description;
        }
    }
}
