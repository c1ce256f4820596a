/*
 * Fetches one product from the CRM API by SKU and shapes it into a carousel item for the featured
 * page. The author or producer becomes the lead-in, the name the title, and a store link under
 * SitecoreEndpoint the link. It also adds an image URL on the CRM API, a shortened description and
 * one status tag. An unsuccessful response gives null, while a missing JSON property throws to the
 * caller.
 */
using Ralrevel.Shared.Core.API;
using Ralrevel.Shared.Models.Featured;
using Ralrevel.Shared.Services.API;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.User;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Featured
{
    public class ProductService : IProductService
    {
        private readonly IApiService<JObject> _apiService;
        private readonly IConfigurationService _configurationService;
        private readonly IUserService _userService;

        public ProductService(IConfigurationService configurationService,
            IApiService<JObject> apiService,
            IUserService userService)
        {
            _configurationService = configurationService;
            _apiService = apiService;
            _userService = userService;
        }

        public async Task<FeaturedCarouselItemPageModel> GetProduct(string sku)
        {
            var endpoint = $"{ConstConfig.Crm.CrmGetProduct}/{sku}";
            var accessToken = await _userService.GetToken();
            var response = await _apiService.GetRequest(endpoint, accessToken);
            if (!response.IsSuccessful)
                return null;
            var product = response.Content;

            var productLink = $"{_configurationService.SitecoreEndpoint}/store/product/{sku}";
            var tag = GetTagFromObject(product);

            // JToken.ToString renders a JSON boolean as "True" or "False", and bool.TryParse
            // ignores case, so both parse. Any other text leaves isPreOrder false.
            bool.TryParse(product["IsPreorder"].ToString(), out var isPreOrder);

            var images = product["Images"];
            var backgroundImage = "";

            // The first image whose Type is "3" supplies the URL, built as
            // CrmApiBaseUrl/CrmProductImage/Id. With no such image the URL stays empty.
            foreach (var image in images)
            {
                if (image["Type"].ToString().Equals("3"))
                {
                    var imageId = image["Id"].ToString();
                    backgroundImage = $"{_configurationService.CrmApiBaseUrl}/{ConstConfig.Crm.CrmProductImage}/{imageId}";
                    break;
                }
            }

            return new FeaturedCarouselItemPageModel
            {
                LeadInText = product["AuthorOrProducer"].ToString(),
                Title = product["Name"].ToString(),
                BackgroundImageUrl = backgroundImage,
                ItemType = CarouselItemType.ProductSlider,
                LinkText = isPreOrder ? "Pre-Order Now" : "Order Now",
                LinkUrl = productLink,
                Subtext = FormatShortString(product["Description"].ToString(), 80),
                ItemTag = tag
            };
        }

        /// <summary>
        /// Strips anything between &lt; and &gt; with a non-greedy match, then cuts to maxChars and
        /// adds an ellipsis. A 100-character text with maxChars 80 becomes 80 characters plus
        /// "...", 83 in all, while an 80-character text is returned unchanged.
        /// </summary>
        private static string FormatShortString(string value, int maxChars)
        {
            value = System.Text.RegularExpressions.Regex.Replace(value, "<.*?>", string.Empty);

            return value.Length <= maxChars ? value : value.Substring(0, maxChars) + "...";
        }

        /// <summary>
        /// Checks the flags in a fixed order and returns the first match, so a product both on sale
        /// and on pre-order gets "ON SALE"; with no flag set the tag is empty. OrdinalIgnoreCase
        /// lets the "True" produced by JToken.ToString match.
        /// </summary>
        private string GetTagFromObject(JObject model)
        {
            var tag = string.Empty;

            if (model["IsNew"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                tag = "NEW";
            }
            else if (model["IsBackordered"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                tag = "BACKORDERED";
            }
            else if (model["IsDiscountAllowed"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                tag = "DISCOUNT";
            }
            else if (model["IsOnSale"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                tag = "ON SALE";
            }
            else if (model["IsPreorder"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                tag = "PRE-ORDER";
            }

            return tag;
        }
    }
}
