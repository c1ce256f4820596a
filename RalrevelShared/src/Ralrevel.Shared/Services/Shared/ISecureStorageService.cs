/*
 * Asynchronous key-value store of strings, saving and reading values by key.
 */
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.Shared
{
  public interface ISecureStorageService
  {
    Task Save(string key, string value);
    Task<string> Get(string key);
  }
}
