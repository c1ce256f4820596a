/*
 * Base for cached models: an Id used as the storage key, and an IsEmpty flag that starts true.
 */
using System;

namespace Ralrevel.Shared.Core.Caching.Models
{
    public abstract class BaseCacheModel
    {
        public abstract Guid Id { get; }

        public bool IsEmpty { get; set; } = true;
    }
}
