/*
 * Stores key/value pairs in an in-memory dictionary behind the same Save/Get contract as secure
 * storage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Shared
{
  public class VirtualSecureStorageService : ISecureStorageService
  {
    /// <summary>
    /// Static, so every instance shares one store and values last for the life of the process.
    /// </summary>
    private static Dictionary<string, string> _dict=new Dictionary<string, string>() ;
    public Task Save(string key, string value)
    {
      if (_dict.ContainsKey(key))
      {
        _dict.Remove(key);
      }
      _dict.Add(key, value);
      return Task.FromResult(0);
    }

    public Task<string> Get(string key)
    {

      return _dict.ContainsKey(key) ? Task.FromResult(_dict[key]) : Task.FromResult((string)null);
    }
  }
}
