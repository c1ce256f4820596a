// Stand-in for the Sitecore CMS: the SSC item API, the media library, the mobile JSON feeds and the SSO landing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Ralrevel.Server
{
    public static class SitecoreServer
    {
        public static void Map(WebApplication app, JObject content, ConcurrentDictionary<string, string> ssoTokens)
        {
            var items = content["Items"].Children<JObject>().ToDictionary(i => Guid.Parse((string)i["ID"]));
            var media = ((JObject)content["Media"]).Properties().ToDictionary(p => Guid.Parse(p.Name), p => Convert.FromBase64String((string)p.Value));
            var schedule = (JObject)content["SpeakerSchedule"];
            var livestream = (JObject)content["Livestream"];
            var started = DateTime.UtcNow;

            IEnumerable<JObject> Children(Guid id) => items.Values.Where(i => Guid.Parse((string)i["Parent"]) == id);
            Guid Revision(JObject item) => Hash(item.ToString() + string.Concat(Children(Guid.Parse((string)item["ID"])).Select(Revision)));
            JObject Ssc(JObject item)
            {
                var json = new JObject
                {
                    ["ItemID"] = Guid.Parse((string)item["ID"]).ToString(),
                    ["ItemName"] = item["Name"],
                    ["ParentID"] = Guid.Parse((string)item["Parent"]).ToString(),
                    ["TemplateID"] = Guid.Parse((string)item["Template"]).ToString(),
                    ["HasChildren"] = Children(Guid.Parse((string)item["ID"])).Any(),
                    ["ItemLanguage"] = "en"
                };
                foreach (var field in ((JObject)item["Fields"]).Properties())
                    json[field.Name] = field.Value;
                return json;
            }

            // Query parameters such as database, language or fields are ignored here: every item
            // comes back in English with all its fields, where the Sitecore item service honours
            // them.
            app.MapGet("/sitecore/api/ssc/item/{id}", (HttpContext ctx, string id) =>
                Guid.TryParse(id, out var guid) && items.TryGetValue(guid, out var item) ? Json(ctx, Ssc(item)) : Results.NotFound());

            app.MapGet("/sitecore/api/ssc/item/{id}/children", (HttpContext ctx, string id) =>
                Guid.TryParse(id, out var guid) && items.ContainsKey(guid) ? Json(ctx, new JArray(Children(guid).Select(Ssc))) : Results.NotFound());

            app.MapGet("/~/media/{file}", (string file) => Media(media, file));

            app.MapGet("/lwc/mobile/en-us/cache/statistics", (HttpContext ctx) => Json(ctx, new JObject
            {
                ["Root"] = content["RootPath"],
                ["Statistics"] = new JArray(Children(Guid.Parse((string)content["RootId"]))
                    .Select(i => Statistic((string)i["ID"], Revision(i)))
                    .Append(Statistic((string)schedule["ItemId"], Hash(schedule.ToString())))
                    .Append(Statistic((string)livestream["ItemId"], Hash(livestream.ToString()))))
            }));

            app.MapGet("/lwc/mobile/en-us/speaker/schedule", (HttpContext ctx) => Json(ctx, new JArray(schedule["Talks"].Select(talk => new JObject
            {
                ["StartTimeUtc"] = Utc(DateTime.UtcNow.Date.AddDays((int)talk["Day"]).Add(TimeSpan.Parse((string)talk["TimeUtc"]))),
                ["DisplayName"] = talk["DisplayName"],
                ["Speaker"] = schedule["Speakers"][(string)talk["Speaker"]]
            }))));

            app.MapGet("/lwc/mobile/en-us/speaker/thisweek", (HttpContext ctx) => Json(ctx, schedule["ThisWeek"]));

            app.MapGet("/raldadex/mobile/en-us/livestream/schedule", (HttpContext ctx) =>
            {
                var json = (JObject)livestream["Fields"].DeepClone();
                var start = started.AddMinutes((double)livestream["StartsInMinutes"]);
                json["StartTimeUtc"] = Utc(start);
                json["EndTimeUtc"] = Utc(start.AddMinutes((double)livestream["DurationMinutes"]));
                return Json(ctx, json);
            });

            app.MapGet("/lwc/mobile/sso", (string email, string token, string returnUrl) =>
            {
                if (token == null || !ssoTokens.TryGetValue(token, out var owner) || !string.Equals(owner, email, StringComparison.OrdinalIgnoreCase))
                    return Results.Text("The sign-in link is not valid.", statusCode: 403);
                ssoTokens.TryRemove(token, out _);
                return Results.Redirect(returnUrl);
            });
        }

        private static IResult Json(HttpContext ctx, JToken json) =>
            Results.Content(json.ToString().Replace("{host}", $"{ctx.Request.Scheme}://{ctx.Request.Host}"), "application/json");

        /// <summary>
        /// Every media file is sent as PNG whatever the extension in its name, while the Sitecore
        /// media library uses the type stored with the item.
        /// </summary>
        private static IResult Media(Dictionary<Guid, byte[]> media, string file) =>
            Guid.TryParse(Path.GetFileNameWithoutExtension(file), out var id) && media.TryGetValue(id, out var png)
                ? Results.Bytes(png, "image/png")
                : Results.NotFound();

        private static JObject Statistic(string itemId, Guid revision) =>
            new JObject { ["ItemId"] = Guid.Parse(itemId).ToString(), ["RevisionId"] = revision.ToString() };

        private static Guid Hash(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        private static string Utc(DateTime time) => time.ToString("s") + "Z";
    }
}
