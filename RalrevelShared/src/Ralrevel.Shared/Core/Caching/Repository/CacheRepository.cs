/*
 * Persists cache models as JSON rows in a SQLite database, cache.db3, in the app data directory.
 * Each row is keyed by the model's Id and stores the revision it was saved under.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;
using SQLite;
using Xamarin.Essentials;

namespace Ralrevel.Shared.Core.Caching.Repository
{
    public class CacheRepository : ICacheRepository
    {
        private readonly SQLiteAsyncConnection _connection;
        /// <summary>
        /// Table creation starts in the constructor and every operation awaits it first, so calls
        /// made straight after construction wait until the table exists.
        /// </summary>
        private readonly Task _tableCreated;

        public CacheRepository()
        {
            _connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "cache.db3"));
            _tableCreated = _connection.CreateTableAsync<CacheItem>();
        }

        public async Task<int> SaveToCache<T>(Guid revisionId, T model) where T : BaseCacheModel
        {
            await _tableCreated;
            // ItemId is the primary key, so saving a model with the same Id replaces the earlier
            // row instead of adding a second one.
            return await _connection.InsertOrReplaceAsync(new CacheItem
            {
                ItemId = model.Id,
                RevisionId = revisionId,
                Json = JsonConvert.SerializeObject(model)
            });
        }

        public async Task<Tuple<Guid, T>> GetFromCache<T>(Guid id) where T : BaseCacheModel, new()
        {
            await _tableCreated;
            var item = await _connection.FindAsync<CacheItem>(id);
            // A missing row yields (Guid.Empty, new T()). The new model's IsEmpty is true, which
            // callers treat as invalid.
            return item == null
                ? Tuple.Create(Guid.Empty, new T())
                : Tuple.Create(item.RevisionId, JsonConvert.DeserializeObject<T>(item.Json));
        }
    }

    [Table("CacheItems")]
    public class CacheItem
    {
        [PrimaryKey]
        public Guid ItemId { get; set; }

        public Guid RevisionId { get; set; }

        public string Json { get; set; }
    }
}
