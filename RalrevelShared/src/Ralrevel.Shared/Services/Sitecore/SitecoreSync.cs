/*
 * Reads content items through the Sitecore Mobile SDK using anonymous read-only sessions against
 * the configured endpoint, and turns an item's fields into a name-to-value dictionary. GetSession
 * builds the session used by both read methods. GetFields checks each raw field value and sends
 * link markup to ReadLinkField and ReadLinkText and image markup to GetMediaItemUrl. Those helpers
 * parse the markup as XML and rebuild URLs from the same endpoint.
 */
using JetBrains.Annotations;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Sitecore.MobileSDK.API;
using Sitecore.MobileSDK.API.Items;
using Sitecore.MobileSDK.API.Request;
using Sitecore.MobileSDK.API.Session;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Ralrevel.Shared.Services.Sitecore
{


  public class SitecoreSync : ISitecoreSync
  {
    private readonly IConfigurationService _configurationService;
    private readonly INotificationService _notificationService;


    public SitecoreSync([NotNull] IConfigurationService configurationService, [NotNull] INotificationService notificationService)
    {
      _configurationService = configurationService;
      _notificationService = notificationService;
    }

    public async Task<List<ISitecoreItem>> GetChildItems(string id)
    {
      var session = GetSession();
      var request = ItemSSCRequestBuilder.ReadChildrenRequestWithId(id);
      return (await session.ReadChildrenAsync(request.Build())).ToList();
    }

    public async Task<ISitecoreItem> GetSitecoreItemAsync([NotNull] Guid id)
    {
      using (var session = GetSession())
      {
        var request = ItemSSCRequestBuilder.ReadItemsRequestWithId(id.ToString());
        try
        {
          var itemsResponse = await session.ReadItemAsync(request.Build());
          // Returns the first matching item, or null when the response holds none.
          return itemsResponse.FirstOrDefault();
        }
        catch (Exception ex)
        {
          _notificationService.AddErrorTracking(ex, new Dictionary<string, string>
          {
            {"URL", _configurationService.SitecoreEndpoint},
            {"Method", "GetSitecoreItemAsync"},
            {"ItemID", id.ToString()},
            {"ExceptionType", "Exception"}
          });
        }
      }
      // Reached after a failed read: the error has been tracked, and null is returned instead of
      // throwing.
      return null;
    }

    public ISitecoreSSCReadonlySession GetSession()
    {
      // A new session is built on every call, fixed to the web database, the en-us language and
      // the media settings below.
      return SitecoreSSCSessionBuilder.AnonymousSessionWithHost(_configurationService.SitecoreEndpoint)
        .DefaultDatabase("web")
        .DefaultLanguage("en-us")
        .MediaLibraryRoot("/sitecore/media library")
        .MediaPrefix("-/media")
        .DefaultMediaResourceExtension(".ashx")
        .BuildReadonlySession();
    }

    public Dictionary<string, string> GetFields(ISitecoreItem item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item), $"System cannot find fields in null {nameof(ISitecoreItem)}");

      var items = new Dictionary<string, string>();
      foreach (var sitecoreField in item.Fields)
      {
        // TrimStart lets markup preceded by whitespace still match; an empty or null raw value
        // falls through to the last branch and is stored unchanged.
        if (!string.IsNullOrEmpty(sitecoreField.RawValue) && sitecoreField.RawValue.TrimStart().StartsWith("<link"))
        {
          // A link field yields two entries, so a field named Help gives key Help with the URL and
          // key Help Text with the link text. A repeated name makes Add throw ArgumentException.
          items.Add(sitecoreField.Name, ReadLinkField(sitecoreField.RawValue));
          items.Add(sitecoreField.Name + " Text", ReadLinkText(sitecoreField.RawValue));
        }
        else if (!string.IsNullOrEmpty(sitecoreField.RawValue) && sitecoreField.RawValue.TrimStart().StartsWith("<image"))
        {
          items.Add(sitecoreField.Name, GetMediaItemUrl(sitecoreField.RawValue));
        }
        else
        {
          items.Add(sitecoreField.Name, sitecoreField.RawValue);
        }
      }
      return items;
    }

    /// <summary>
    ///     Get the media URL
    ///     Sample value: <image mediapath="~/media/Images/Events/Section%20Background.ashx" mediaid="{8BDFB3E4-75DA-4CF1-8120-AC06B01623FA}" 
    ///     height="1401" width="2386" style="border: 1px solid #000000;" hspace="20" vspace="20" alt="background image" />
    /// </summary>
    /// <param name="fieldRawValue"></param>
    /// <returns>The URL containing the media item</returns>
    internal string GetMediaItemUrl(string fieldRawValue)
    {
      var doc = XDocument.Parse(fieldRawValue);

      // Any other root element is rejected; XDocument.Parse has already thrown on text that is not
      // well-formed XML.
      if (doc.Root == null || !doc.Root.Name.LocalName.Equals("image"))
        throw new Exception(fieldRawValue + " is not an image field");
      var attrId = doc.Root.Attribute("mediaid")?.Value;
      if (attrId == null) throw new InvalidOperationException();
      // Only mediaid is used and mediapath is ignored. Format N drops braces and hyphens, so
      // {12345678-9ABC-DEF0-1234-56789ABCDEF0} becomes
      // endpoint/~/media/123456789abcdef0123456789abcdef0.ashx.
      return $"{_configurationService.SitecoreEndpoint}/~/media/{Guid.Parse(attrId):N}.ashx";
    }

    /// <summary>
    ///     Get the URL from the link field
    ///     Sample value: <link text="Facebook" linktype="external" url="..." anchor="" target="__blank" />
    /// </summary>
    /// <param name="fieldRawValue"></param>
    /// <returns>The URL</returns>
    internal string ReadLinkField(string fieldRawValue)
    {
      var doc = XDocument.Parse(fieldRawValue);

      if (doc.Root == null || !doc.Root.Name.LocalName.Equals("link"))
        throw new Exception(fieldRawValue + " is not a link field");


      var linkType = doc.Root.Attribute("linktype")?.Value;
      // url is read for every link but is returned only for external links.
      var attrUrl = doc.Root.Attribute("url")?.Value;

      switch (linkType)
      {
        case "internal":
          {
            // Internal links point at the item id: the braces are stripped and the id is appended
            // to the endpoint after a slash.
            var attrId = (doc.Root.Attribute("id")?.Value).Replace("{", "").Replace("}", "");

            return $"{_configurationService.SitecoreEndpoint}/{attrId}";
          }
        case "external":
          return attrUrl;
        default:
          // A missing or unrecognised linktype lands here.
          throw new Exception(fieldRawValue + " must be internal or external link");
      }
    }

    /// <summary>
    ///     sample value: <link text="..." linktype="external" url="..." anchor="" target="" />
    ///     It will read the text attribute from the link field
    /// </summary>
    /// <param name="fieldRawValue"></param>
    /// <returns></returns>
    internal string ReadLinkText(string fieldRawValue)
    {
      var doc = XDocument.Parse(fieldRawValue);
      if (doc.Root == null || !doc.Root.Name.LocalName.Equals("link"))
        throw new Exception(fieldRawValue + " is not a link field");

      var linkType = doc.Root.Attribute("linktype")?.Value;
      // Uses the same linktype rule as ReadLinkField, so when called from GetFields a bad linktype
      // has already been rejected there.
      if (linkType == null || !linkType.Equals("internal") && !linkType.Equals("external"))
        throw new Exception(fieldRawValue + " must be internal or external link");
      // Null when the text attribute is absent.
      return doc.Root.Attribute("text")?.Value;
    }
  }
}
