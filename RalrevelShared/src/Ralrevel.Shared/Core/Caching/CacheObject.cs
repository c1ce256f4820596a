/*
 * Wraps one cached model type and tracks where its current data came from. Load reads the stored
 * revision and model from the repository. Sync fetches a fresh model from the cache service,
 * persists it under the given revision and marks it Synced. State moves from Invalid to Local
 * after a non-empty load, and to Synced after a successful sync.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Enums;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Core.Caching
{
    public class CacheObject<TModel> : ICacheObject where TModel : BaseCacheModel, new()
    {
        private readonly ICacheRepository _repository;
        private readonly ICacheService<TModel> _cacheService;
        /// <summary>
        /// A fresh model exists from the start, so ItemId (taken from the model's Id) is available
        /// before the first Load.
        /// </summary>
        private TModel _model = new TModel();

        public CacheObject(ICacheRepository repository, ICacheService<TModel> cacheService, int priority, bool alwaysUpdate = false)
        {
            _repository = repository;
            _cacheService = cacheService;
            Priority = priority;
            AlwaysUpdate = alwaysUpdate;
        }

        public int Priority { get; }
        public bool AlwaysUpdate { get; }
        public Guid ItemId => _model.Id;
        public Guid Revision { get; set; }
        public CacheObjectState State { get; private set; } = CacheObjectState.Invalid;

        public async Task Load()
        {
            var cached = await _repository.GetFromCache<TModel>(ItemId);
            Revision = cached.Item1;
            _model = cached.Item2;
            // If nothing is stored, the repository returns a new model, which is empty by default,
            // so the state stays Invalid.
            State = _model.IsEmpty ? CacheObjectState.Invalid : CacheObjectState.Local;
        }

        public async Task Sync(Guid revisionId)
        {
            var model = await _cacheService.SyncCacheModel(ItemId);
            // A null or empty result leaves the model, the revision and the state unchanged.
            if (model == null || model.IsEmpty)
            {
                return;
            }

            // The model is persisted before the in-memory copy and revision are updated, so a
            // failed save leaves this object as it was.
            await _repository.SaveToCache(revisionId, model);
            _model = model;
            Revision = revisionId;
            State = CacheObjectState.Synced;
        }

        public T Get<T>() where T : BaseCacheModel
        {
            // Returns null when T does not match the held model type.
            return _model as T;
        }

        public Type GetModelType()
        {
            return typeof(TModel);
        }
    }
}
