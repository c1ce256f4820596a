/*
 * Chooses the carousel slide template from each item's type.
 */
using Ralrevel.Shared.Models.Featured;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.DataTemplateSelectors
{
    public class RalrevelCarouselDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContentSlideTemplate { get; set; }
        public DataTemplate ProductSlideTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be FeaturedCarouselItemPageModel, or the cast throws. ProductSlider items
            // get the product template, and every other type gets the content template.
            return ((FeaturedCarouselItemPageModel)item).ItemType == CarouselItemType.ProductSlider ? ProductSlideTemplate : ContentSlideTemplate;
        }
    }
}
