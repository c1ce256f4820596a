/*
 * Looks up a featured carousel page model for one product by its SKU.
 */
using System.Threading.Tasks;
using Ralrevel.Shared.Models.Featured;

namespace Ralrevel.Shared.Services.Featured
{
  public interface IProductService
  {
    Task<FeaturedCarouselItemPageModel> GetProduct(string sku);
  }
}
