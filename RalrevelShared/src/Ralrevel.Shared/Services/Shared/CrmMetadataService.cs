/*
 * Fetches country and state lists from CRM endpoints through a JArray API service and deserializes
 * them into DTO lists. Both methods return null instead of throwing when an input is empty, the
 * request fails or no content comes back.
 */
using Ralrevel.Shared.Core.API;
using Ralrevel.Shared.Services.API;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Ralrevel.Shared.Services.Shared
{
  public class CrmMetadataService : ICrmMetadataService
  {
    private readonly IApiService<JArray> _apiService;
    
    public CrmMetadataService(IApiService<JArray> apiService)
    {
      _apiService = apiService;
    }

    public async Task<List<Country>> GetCountries(string token)
    {
      if (string.IsNullOrEmpty(token))
        return null;

      var result = await _apiService.PostRequest(ConstConfig.Crm.CrmCountries, null, token);

      if (!result.IsSuccessful || result.Content == null)
        return null;
      // The JArray is written back out as JSON text and then deserialized into the typed list.
      return JsonConvert.DeserializeObject<List<Country>>(result.Content.ToString());
    }

    public async Task<List<State>> GetStates(string currentUserToken, string userCountry)
    {

      if (string.IsNullOrEmpty(userCountry) || string.IsNullOrEmpty(currentUserToken))
        return null;

      // Only spaces are escaped, so a country of "United States" gives the path
      // CrmStates/United%20States.
      var url = $"{ConstConfig.Crm.CrmStates}/{userCountry.Replace(" ", "%20")}";  
      var result = await _apiService.PostRequest(url, null, currentUserToken);
      if (!result.IsSuccessful || result.Content == null)
        return null;
      return JsonConvert.DeserializeObject<List<State>>(result.Content.ToString());
    }
  }
}
