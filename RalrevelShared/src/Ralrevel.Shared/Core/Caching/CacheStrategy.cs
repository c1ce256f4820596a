/*
 * Coordinates every registered cache object, in ascending priority order. Load restores each one
 * from local storage. Sync fetches the server's revision list once, then re-syncs each object
 * whose revision differs or that is marked AlwaysUpdate. Failures are reported to error tracking
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Enums;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Services.Cache;
using Ralrevel.Shared.Services.Notifications;

namespace Ralrevel.Shared.Core.Caching
{
    public class CacheStrategy : ICacheStrategy
    {
        private readonly List<ICacheObject> _cacheObjects;
        private readonly ICacheSyncService _cacheSyncService;
        private readonly INotificationService _notificationService;

        public CacheStrategy(IEnumerable<ICacheObject> cacheObjects, ICacheSyncService cacheSyncService, INotificationService notificationService)
        {
            // Sorting once here fixes the order for both Load and Sync: priority 0 runs first,
            // then 1, and so on.
            _cacheObjects = cacheObjects.OrderBy(o => o.Priority).ToList();
            _cacheSyncService = cacheSyncService;
            _notificationService = notificationService;
        }

        /// <summary>
        /// True only when no object is Invalid; it is also true when there are no objects at all.
        /// </summary>
        public bool LocalCacheValid => _cacheObjects.All(o => o.State != CacheObjectState.Invalid);

        public T GetModel<T>() where T : BaseCacheModel
        {
            // Picks the first object whose model type is exactly T. Returns null when none
            // matches.
            return _cacheObjects.FirstOrDefault(o => o.GetModelType() == typeof(T))?.Get<T>();
        }

        public async Task Load()
        {
            foreach (var cacheObject in _cacheObjects)
            {
                await cacheObject.Load();
            }
        }

        public async Task Sync()
        {
            CacheSyncModel statistics;
            try
            {
                statistics = await _cacheSyncService.Get();
            }
            catch (Exception ex)
            {
                // If the revision list cannot be fetched, the whole sync is abandoned and no
                // object is touched.
                _notificationService.AddErrorTracking(ex, new Dictionary<string, string> { { "Method", "CacheStrategy.Sync" } });
                return;
            }

            foreach (var cacheObject in _cacheObjects)
            {
                // An item missing from the list gets Guid.Empty. For example, an object still at
                // Guid.Empty with no listed item is skipped unless it is AlwaysUpdate.
                var revision = statistics.Items.FirstOrDefault(i => i.ItemId == cacheObject.ItemId)?.RevisionId ?? Guid.Empty;
                if (!cacheObject.AlwaysUpdate && revision == cacheObject.Revision)
                {
                    continue;
                }

                try
                {
                    // A failure here is logged with the item id, and the loop goes on to the
                    // remaining objects.
                    await cacheObject.Sync(revision);
                }
                catch (Exception ex)
                {
                    _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
                    {
                        { "Method", "CacheStrategy.Sync" },
                        { "ItemId", cacheObject.ItemId.ToString() }
                    });
                }
            }
        }
    }
}
