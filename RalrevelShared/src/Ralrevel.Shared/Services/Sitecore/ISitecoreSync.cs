/*
 * Reads Sitecore items by Guid, lists child items by string id, and extracts an item's fields into
 * a string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sitecore.MobileSDK.API.Items;

namespace Ralrevel.Shared.Services.Sitecore
{
  public interface ISitecoreSync
  {
    Task<ISitecoreItem> GetSitecoreItemAsync(Guid id);
    Dictionary<string, string> GetFields(ISitecoreItem item);
    Task<List<ISitecoreItem>> GetChildItems(string id);
  }
}
