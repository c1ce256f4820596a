/*
 * Syncs and returns the cached model of type T for an id.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Core.Caching.Interface
{
    public interface ICacheService<T> where T : BaseCacheModel
    {
        Task<T> SyncCacheModel(Guid id);
    }
}
