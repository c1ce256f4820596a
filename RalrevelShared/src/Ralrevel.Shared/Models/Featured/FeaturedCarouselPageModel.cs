/*
 * Data for one carousel entry: its CarouselItemType, lead-in, title and subtext, link text and
 * URL, background image URL, and tag.
 */
namespace Ralrevel.Shared.Models.Featured
{
    public class FeaturedCarouselItemPageModel
    {
        public CarouselItemType ItemType { get; set; }
        public string LeadInText { get; set; }
        public string Title { get; set; }
        
        public string Subtext { get; set; }
        public string LinkText { get; set; }
        public string LinkUrl { get; set; }
        public string BackgroundImageUrl { get; set; }
        public string ItemTag { get; set; }
    }
}
