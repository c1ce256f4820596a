/*
 * Saves a cache model under a revision id, returning an int, and loads one by id as a Guid-model
 * pair.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Core.Caching.Interface
{
    public interface ICacheRepository
    {
        Task<int> SaveToCache<T>(Guid revisionId, T model) where T : BaseCacheModel;
        Task<Tuple<Guid, T>> GetFromCache<T>(Guid id) where T : BaseCacheModel, new();
    }
}
