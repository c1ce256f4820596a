/*
 * Server sync response holding a root path and per-item revisions.
 */
using System.Collections.Generic;

namespace Ralrevel.Shared.Core.Caching.Models
{
    public class CacheSyncModel
    {
        public string RootPath { get; set; }

        public List<CacheSyncItem> Items { get; set; }
    }
}
