/*
 * Wraps Xamarin.Essentials SecureStorage so storage failures never reach the caller: each
 * exception goes to AddErrorTracking, which reports it without queuing a visible notification.
 */
using System.Threading.Tasks;
using Ralrevel.Shared.Services.Notifications;
using Xamarin.Essentials;

namespace Ralrevel.Shared.Services.Shared
{
  public class SecureStorageService : ISecureStorageService
  {
    private readonly INotificationService _notificationService;

    public SecureStorageService(INotificationService notificationService)
    {
      _notificationService = notificationService;
    }

    public async Task Save(string key, string value)
    {
      try
      {
        await SecureStorage.SetAsync(key, value);
      }
      catch (System.Exception exception)
      {
        _notificationService.AddErrorTracking(exception);
      }
    }

    public async Task<string> Get(string key)
    {
      try
      {
        return await SecureStorage.GetAsync(key);
      }
      catch (System.Exception exception)
      {
        _notificationService.AddErrorTracking(exception);
      }

      // Reached only when GetAsync threw, so callers cannot tell a failed read from a missing key,
      // which also yields null.
      return null;
    }
  }
}
