/*
 * Turns cached featured-page data into a page model. The slider title is copied, and both item
 * lists are wrapped in ObservableCollections for binding, alongside the inherited counter fields.
 */
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Models.Common;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ralrevel.Shared.Models.Featured
{
    public class FeaturedPageCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Parse("4af2f725-d6d5-440d-973a-8b8b9931eec1");
        
        public string SliderTitle { get; set; }
        
        public List<FeaturedCarouselItemPageModel> CarouselItems { get; set; }
        public List<FeaturedSliderItemPageModel> SliderItems { get; set; }
    }

    public class FeaturedPageModel : StreamingCounterPageModel
    {
        public string SliderTitle { get; }

        public ObservableCollection<FeaturedCarouselItemPageModel> CarouselPageItems { get; }
        public ObservableCollection<FeaturedSliderItemPageModel> SliderPageItems { get; }

        public FeaturedPageModel(FeaturedPageCacheModel cachingModel)
        {
            SliderTitle = cachingModel.SliderTitle;
            // Both lists must be non-null, because the ObservableCollection constructor rejects
            // null. Items are copied into new collections, so later changes to the cache lists do
            // not appear here.
            CarouselPageItems = new ObservableCollection<FeaturedCarouselItemPageModel>(cachingModel.CarouselItems);
            SliderPageItems = new ObservableCollection<FeaturedSliderItemPageModel>(cachingModel.SliderItems);
        }
    }
}
