/*
 * Cached speaker entries for the speakers page; SpeakersPageModel filters them and groups them by
 * date.
 */
namespace Ralrevel.Shared.Models.Speakers
{
    using System;
    using System.Collections.Generic;

    using Core.Caching.Models;

    public class SpeakersPageCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Parse("43d387d6-a03d-451f-ac97-e4d500045cda");

        public List<SpeakersPageListItemModel> Speakers { get; set; }
    }
}
