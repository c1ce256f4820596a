/*
 * Fetches results for a URL asynchronously, returning them as a single string.
 */
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Sitecore
{
  public interface ISitecoreDynamicDataSync
  {
    Task<string> GetResults(string url);
  }
}
