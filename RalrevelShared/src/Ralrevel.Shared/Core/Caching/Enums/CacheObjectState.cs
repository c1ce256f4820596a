/*
 * Cache entry state: local only (0), synced (1) or invalid (2).
 */
namespace Ralrevel.Shared.Core.Caching.Enums
{
    public enum CacheObjectState
    {
        Local = 0,
        Synced = 1,
        Invalid = 2
    }
}
