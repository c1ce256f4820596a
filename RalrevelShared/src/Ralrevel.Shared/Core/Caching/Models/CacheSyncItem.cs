/*
 * Server record pairing one cache item id with its current revision.
 */
using System;

namespace Ralrevel.Shared.Core.Caching.Models
{
    public class CacheSyncItem
    {
        public Guid ItemId { get; set; }

        public Guid RevisionId { get; set; }
    }
}
