/*
 * Data for one slider entry: title, link text and URL, and background image.
 */
namespace Ralrevel.Shared.Models.Featured
{
    public class FeaturedSliderItemPageModel
    {
        public string Title { get; set; }
        public string LinkText { get; set; }
        public string LinkUrl { get; set; }
        public string BackgroundImage { get; set; }
    }
}
