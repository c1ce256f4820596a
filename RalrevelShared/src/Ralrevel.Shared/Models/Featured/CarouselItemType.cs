/*
 * Kinds of carousel item: sliders of content or of products.
 */
namespace Ralrevel.Shared.Models.Featured
{
  public enum CarouselItemType
  {
    ContentSlider,
    ProductSlider,
  }
}
