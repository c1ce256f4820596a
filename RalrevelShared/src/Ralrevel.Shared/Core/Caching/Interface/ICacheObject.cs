/*
 * A cached item identified by ItemId with a settable Revision, a priority and an always-update
 * flag; Sync takes a revision id, Load fills it, and Get returns its model as the requested type.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Enums;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Core.Caching.Interface
{
    public interface ICacheObject
    {
        int Priority { get; }
        bool AlwaysUpdate { get; }
        Guid ItemId { get; }
        Guid Revision { get; set; }
        CacheObjectState State { get; }

        Task Sync(Guid revisionId);
        Task Load();
        T Get<T>() where T : BaseCacheModel;
        Type GetModelType();
    }
}
