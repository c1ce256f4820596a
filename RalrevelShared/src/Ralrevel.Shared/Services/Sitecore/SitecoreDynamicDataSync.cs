/*
 * Fetches the raw response text for a URL over HTTP and reports any failure to error tracking
 * before rethrowing it, so callers still see the exception.
 */
using JetBrains.Annotations;
using Ralrevel.Shared.Services.Notifications;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Sitecore
{
  public class SitecoreDynamicDataSync : ISitecoreDynamicDataSync
  {
    private readonly HttpClient _client;
    private readonly INotificationService _notificationService;

    public SitecoreDynamicDataSync([NotNull] HttpClient client, INotificationService notificationService)
    {
      _client = client;
      _notificationService = notificationService;
      // 100000 ms is 100 seconds; HttpClient rejects a Timeout change after it has sent a request,
      // so the injected client must not have been used yet.
      _client.Timeout = TimeSpan.FromMilliseconds(100000);
    }

    public async Task<string> GetResults(string url)
    {
      try
      {
        var result = await _client.GetAsync(url);
        // The status code is not checked, so an error response body is returned like any other.
        return await result.Content.ReadAsStringAsync();
      }
      catch (TaskCanceledException ex)
      {
        _notificationService.AddErrorTracking(ex, new Dictionary<string, string> {{"URL", url}, {"Method", "GetResults"}, {"ExceptionType", "TaskCanceledException"}});
        throw;
      }
      catch (Exception ex)
      {
        _notificationService.AddErrorTracking(ex, new Dictionary<string, string> { { "URL", url }, { "Method", "GetResults" }, { "ExceptionType", "Exception" } });
        throw;
      }
    }
  }


}
