// Stand-in for Sitecore.MobileSDK: an item read from the SSC item API, with its template id and raw fields.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Sitecore.MobileSDK.API.Items
{
    public interface ISitecoreItemField
    {
        string Name { get; }
        string RawValue { get; }
    }

    public interface ISitecoreItem
    {
        string TemplateId { get; }
        IEnumerable<ISitecoreItemField> Fields { get; }
    }

    public class ScField : ISitecoreItemField
    {
        public string Name { get; set; }
        public string RawValue { get; set; }
    }

    public class ScItem : ISitecoreItem
    {
        private static readonly HashSet<string> StandardProperties = new HashSet<string>
        {
            "ItemID", "ItemName", "ItemPath", "ParentID", "TemplateID", "TemplateName", "CloneSource", "ItemLanguage",
            "ItemVersion", "DisplayName", "HasChildren", "ItemIcon", "ItemMedialUrl", "ItemUrl"
        };

        public ScItem(JObject json)
        {
            TemplateId = json["TemplateID"]?.ToString();
            Fields = json.Properties().Where(p => !StandardProperties.Contains(p.Name))
                .Select(p => new ScField { Name = p.Name, RawValue = p.Value.ToString() }).ToList();
        }

        public string TemplateId { get; }
        public IEnumerable<ISitecoreItemField> Fields { get; }
    }
}
