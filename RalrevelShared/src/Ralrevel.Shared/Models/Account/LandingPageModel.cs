/*
 * Pairs a cached landing text model, identified by a fixed Id, with a read-only page model that
 * copies Title and Description once at construction.
 */
using System;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Models.Account
{
    public class LandingPageCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Parse("ADD56E5C-1497-402D-9E02-D2DB11791A4A");

        public string Title { get; set; }
        public string Description { get; set; }
    }
    
    public class LandingPageModel
    {        
        public string Title { get; }
        public string Description { get; }

        public LandingPageModel(LandingPageCacheModel cacheModel)
        {
            Title = cacheModel.Title;
            Description = cacheModel.Description;
        }
    }
}
