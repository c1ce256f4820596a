/*
 * Contract that fetches a CacheSyncModel asynchronously through a parameterless Get.
 */
using Ralrevel.Shared.Core.Caching.Models;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Cache
{
  public interface ICacheSyncService
  {
    Task<CacheSyncModel> Get();
  }
}
