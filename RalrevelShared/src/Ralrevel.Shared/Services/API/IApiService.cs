/*
 * Generic HTTP contract whose GET, POST and PUT calls each return an ApiResponse typed by T, with
 * an optional token.
 */
using Ralrevel.Shared.Core.DTO;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.API
{
  public interface IApiService<T>
  {
    Task<ApiResponse<T>> GetRequest(string endpoint, string token = null);
    Task<ApiResponse<T>> PostRequest(string endpoint, object parameterObj, string token = null);
    Task<ApiResponse<T>> PutRequest(string endpoint, object parameterObj, string token = null);
  }
}
