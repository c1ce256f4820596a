/*
 * Builds the featured page cache model from Sitecore: the heading comes from the page item with
 * the given id, carousel items from the children of one fixed item, and slider items from the
 * children of another. Each carousel child is mapped by its template id to one of three
 * extractors, which read static fields, pull this week's speaker from a dynamic JSON endpoint, or
 * ask IProductService for a product by SKU. Extractors report exceptions and return null, and null
 * items are left out, so one bad child does not stop the sync. Background images are preloaded
 * through FFImageLoading as items are collected.
 */
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Featured;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Sitecore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using FFImageLoading;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Featured
{
    public class FeaturedPageCacheService : ICacheService<FeaturedPageCacheModel>
    {
        private readonly IProductService _productService;
        private readonly ISitecoreSync _sitecoreSync;
        private readonly IConfigurationService _configurationService;
        private readonly ISitecoreDynamicDataSync _sitecoreDynamicDataSync;
        private readonly INotificationService _notificationService;

        public FeaturedPageCacheService(ISitecoreSync sitecoreSync,
            IProductService productService,
            IConfigurationService configService,
            ISitecoreDynamicDataSync sitecoreDynamicDataSync,
            INotificationService notificationService)
        {
            _sitecoreSync = sitecoreSync;
            _productService = productService;
            _configurationService = configService;
            _sitecoreDynamicDataSync = sitecoreDynamicDataSync;
            _notificationService = notificationService;
        }

        public async Task<FeaturedPageCacheModel> SyncCacheModel(Guid id)
        {
            var featuredPage = await _sitecoreSync.GetSitecoreItemAsync(id);
            var featuredPageFields = _sitecoreSync.GetFields(featuredPage);

            // The children come from this fixed item id, not from the id passed in; only the
            // page's own fields use that id.
            var children = await _sitecoreSync.GetChildItems("{7C23217E-DB4D-4C81-9B37-EC19807FEFF1}");

            var carouselItems = new List<FeaturedCarouselItemPageModel>();

            foreach (var child in children)
            {
                var childFields = _sitecoreSync.GetFields(child);
                FeaturedCarouselItemPageModel carouselItem = null;

                // TemplateId is upper-cased so lower-case ids still match, and the labels carry no
                // braces, so the id must arrive in that bare form. Any other template leaves
                // carouselItem null and the child is skipped.
                switch (child.TemplateId.ToUpperInvariant())
                {
                    case "5E712EB0-6894-4ED6-82E9-94B5A794CB41":
                        carouselItem = ExtractFeaturedCarouselItem(childFields);
                        break;

                    case "26381FC4-2559-4F26-9975-CEDD74EEB5A5":

                        // Extractors are awaited one at a time, so carousel order follows the
                        // order of the children.
                        carouselItem = await ExtractThisWeekCarouselItem(childFields);
                        break;

                    case "88198495-55B5-44AE-B4A3-11A1EF92052C":

                        carouselItem = await ExtractProductCarouselItem(childFields);
                        break;
                }

                if (carouselItem != null)
                {
                    // Preload is not awaited, so the sync does not wait for the image to finish
                    // loading.
                    ImageService.Instance.LoadUrl(carouselItem.BackgroundImageUrl).Preload();
                    carouselItems.Add(carouselItem);
                }
            }

            var sliderItemChildren = await _sitecoreSync.GetChildItems("{796BF476-2374-44E8-BA64-05DDCD4BD720}");

            var sliderItems = new List<FeaturedSliderItemPageModel>();

            foreach (var child in sliderItemChildren)
            {
                var childFields = _sitecoreSync.GetFields(child);

                var backgroundImage = childFields["Image"];

                // Only non-blank images are preloaded, but every slider child is added to the list
                // with or without an image.
                if (!string.IsNullOrWhiteSpace(backgroundImage))
                {
                    ImageService.Instance.LoadUrl(backgroundImage).Preload();
                }

                sliderItems.Add(new FeaturedSliderItemPageModel
                {
                    Title = childFields["Title"],
                    LinkText = childFields["Link Text"],
                    LinkUrl = childFields["Link"],
                    BackgroundImage = backgroundImage
                });
            }

            return new FeaturedPageCacheModel
            {
                IsEmpty = false,
                SliderTitle = featuredPageFields["Slider Heading"],
                CarouselItems = carouselItems,
                SliderItems = sliderItems
            };
        }

        /// <summary>
        /// Returns null when the SKU is null or fails HasValue, when GetProduct returns null, or
        /// when any step throws. The caller then drops the item.
        /// </summary>
        private async Task<FeaturedCarouselItemPageModel> ExtractProductCarouselItem(Dictionary<string, string> carouselItemFields)
        {
            try
            {
                var productSku = carouselItemFields["SKU"];

                if (productSku != null && productSku.HasValue())
                {
                    return await _productService.GetProduct(productSku);
                }
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
                {
                    {"FeaturedPageCacheService", "ExtractProductCarouselItem"}
                });
            }

            return null;
        }

        /// <summary>
        /// The background image and speaker name come from the speaker JSON. The child's own fields
        /// supply only the title, link, link text and subtext.
        /// </summary>
        private async Task<FeaturedCarouselItemPageModel> ExtractThisWeekCarouselItem(Dictionary<string, string> carouselItemFields)
        {
            try
            {
                var speakerUrl = $"{_configurationService.SitecoreEndpoint}/lwc/mobile/en-us/speaker/thisweek";

                var speakerItem = (JObject) JsonConvert.DeserializeObject(await _sitecoreDynamicDataSync.GetResults(speakerUrl));

                // If Name or MobileFeatureImage is missing, the indexer returns null and ToString
                // throws, which the catch below turns into a null result.
                var speakerName = speakerItem["Name"].ToString();
                var backgroundImageUrl = speakerItem["MobileFeatureImage"].ToString();

                // Title takes the Lead In Text field and LeadInText takes the speaker's Name.
                // ExtractFeaturedCarouselItem crosses field and property the same way with Title
                // Text.
                return new FeaturedCarouselItemPageModel
                {
                    Title = carouselItemFields["Lead In Text"],
                    BackgroundImageUrl = backgroundImageUrl,
                    ItemType = CarouselItemType.ContentSlider,
                    LeadInText = speakerName,
                    LinkText = carouselItemFields["Link Text"],
                    LinkUrl = carouselItemFields["Link"],
                    Subtext = carouselItemFields["Subtext"]
                };
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
                {
                    {"FeaturedPageCacheService", "ExtractThisWeekCarouselItem"}
                });
            }

            return null;
        }

        /// <summary>
        /// Maps the child's fields straight onto the model with no network call; the try block only
        /// guards the field lookups.
        /// </summary>
        private FeaturedCarouselItemPageModel ExtractFeaturedCarouselItem(Dictionary<string, string> carouselItemFields)
        {
            try
            {
                return new FeaturedCarouselItemPageModel
                {
                    Title = carouselItemFields["Lead In Text"],
                    BackgroundImageUrl = carouselItemFields["Background Image"],
                    ItemType = CarouselItemType.ContentSlider,
                    LeadInText = carouselItemFields["Title Text"],
                    LinkText = carouselItemFields["Link Text"],
                    LinkUrl = carouselItemFields["Link"],
                    Subtext = carouselItemFields["Subtext"]
                };
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
                {
                    {"FeaturedPageCacheService", "ExtractFeaturedCarouselItem"}
                });
            }

            return null;
        }
    }
}
