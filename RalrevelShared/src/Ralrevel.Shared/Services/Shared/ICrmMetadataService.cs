/*
 * Fetches CRM country lists, and states for a given country, each call passing the user's token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.DTO;

namespace Ralrevel.Shared.Services.Shared
{
    public interface ICrmMetadataService
    {
      Task<List<Country>> GetCountries(string token);

      Task<List<State>> GetStates(string currentUserToken, string userCountry);
    }
}
