/*
 * Reports whether the local cache is valid, loads or syncs it, and returns its model as T.
 */
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Core.Caching.Interface
{
    public interface ICacheStrategy
    {
        bool LocalCacheValid { get; }

        T GetModel<T>() where T : BaseCacheModel;
        Task Load();
        Task Sync();
    }
}
