// Stand-in for the CRM REST API: accounts, tokens, password e-mails, subscriptions, metadata and products, kept in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Ralrevel.Server
{
    public class Crm
    {
        private const string TokenHeader = "X-Crm-Token";
        private static readonly string[] ContactFields =
            { "PrimaryEmailAddress", "FirstName", "LastName", "StreetAddress1", "StreetAddress2", "City", "State", "Country", "PostalCode" };

        private readonly JObject _content;
        private readonly List<JObject> _accounts;
        private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _passwordTokens = new ConcurrentDictionary<string, string>();

        public Crm(JObject content)
        {
            _content = content;
            _accounts = content["Accounts"].Children<JObject>().Select(a => (JObject)a.DeepClone()).ToList();
        }

        public ConcurrentDictionary<string, string> SsoTokens { get; } = new ConcurrentDictionary<string, string>();

        public void Map(IEndpointRouteBuilder api)
        {
            api.MapPost("/token", async (HttpContext ctx) =>
            {
                var body = await Body(ctx);
                if ((string)body["AppId"] != (string)_content["AppId"] || (string)body["AppKey"] != (string)_content["AppKey"])
                    return Error(401, "The application id or key is not valid.");
                return Issue(ctx, null, new JObject());
            });

            api.MapPost("/contact/register", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var body = await Body(ctx);
                var contact = body["Contact"] as JObject ?? new JObject();
                var email = (string)contact["PrimaryEmailAddress"];
                if (string.IsNullOrWhiteSpace(email))
                    return Error(400, "An e-mail address is required.");
                JObject account;
                lock (_accounts)
                {
                    if (Find(email) != null)
                        return Error(409, "An account already exists for this e-mail address.");
                    account = new JObject { ["Id"] = Guid.NewGuid().ToString(), ["Password"] = null, ["Subscriptions"] = new JObject() };
                    foreach (var field in ContactFields)
                        account[field] = (string)contact[field] ?? "";
                    _accounts.Add(account);
                }
                SendPasswordMail(account, (string)body["TargetUrl"]);
                return Json(Contact(account));
            });

            api.MapPost("/contact/passwordtoken", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var body = await Body(ctx);
                var account = Find((string)body["ToEmail"]);
                if (account == null)
                    return Error(404, "No account uses this e-mail address.");
                SendPasswordMail(account, (string)body["TargetUrl"]);
                return Json(new JObject());
            });

            api.MapPost("/contact/passwordtoken/{token}", async (HttpContext ctx, string token) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var password = (string)(await Body(ctx))["Password"];
                if (string.IsNullOrEmpty(password))
                    return Error(400, "A password is required.");
                if (!_passwordTokens.TryRemove(token, out var accountId))
                    return Error(404, "This password link is not valid or has already been used.");
                var account = FindById(accountId);
                account["Password"] = password;
                return Issue(ctx, account, Contact(account));
            });

            api.MapPost("/contact/login", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var body = await Body(ctx);
                var account = Find((string)body["Email"]);
                var password = (string)account?["Password"];
                if (password == null || password != (string)body["Password"])
                    return Error(401, "The e-mail address or password is incorrect.");
                return Issue(ctx, account, Contact(account));
            });

            api.MapPost("/contact/login/facebook", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var accessToken = (string)(await Body(ctx))["AccessToken"] ?? "";
                var account = Find((string)_content["Facebook"][accessToken]);
                if (account == null)
                    return Error(401, "The Facebook sign-in could not be verified.");
                return Issue(ctx, account, Contact(account));
            });

            api.MapGet("/contact", (HttpContext ctx) =>
                Authorized(ctx, out var account) && account != null ? Json(Contact(account)) : Error(401, "Please sign in."));

            api.MapGet("/contact/{id}", (HttpContext ctx, string id) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                return (string)account["Id"] == id ? Json(Contact(account)) : Error(403, "This contact belongs to another account.");
            });

            api.MapPut("/contact", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                var body = await Body(ctx);
                if (body["Id"] != null && (string)body["Id"] != (string)account["Id"])
                    return Error(403, "This contact belongs to another account.");
                lock (_accounts)
                {
                    var other = Find((string)body["PrimaryEmailAddress"]);
                    if (other != null && other != account)
                        return Error(409, "An account already exists for this e-mail address.");
                    foreach (var field in ContactFields.Where(f => body[f] != null))
                        account[field] = (string)body[field] ?? "";
                }
                return Json(Contact(account));
            });

            api.MapPost("/contact/password", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                var body = await Body(ctx);
                if ((string)account["Password"] != (string)body["OldPassword"])
                    return Error(400, "The current password is incorrect.");
                if (string.IsNullOrEmpty((string)body["Password"]))
                    return Error(400, "A password is required.");
                account["Password"] = (string)body["Password"];
                return Json(new JObject());
            });

            api.MapGet("/contact/ssotoken", (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                var token = Guid.NewGuid().ToString("N");
                SsoTokens[token] = (string)account["PrimaryEmailAddress"];
                return Json(new JObject { ["Email"] = account["PrimaryEmailAddress"], ["Token"] = token });
            });

            api.MapGet("/contact/subscriptions", (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                return Json(new JArray(_content["Lists"].Select(list => Subscription(account, (JObject)list))));
            });

            api.MapPost("/contact/subscription", async (HttpContext ctx) =>
            {
                if (!Authorized(ctx, out var account) || account == null)
                    return Error(401, "Please sign in.");
                var body = await Body(ctx);
                var list = _content["Lists"].FirstOrDefault(l => (string)l["ListName"] == (string)body["ListName"]);
                if (list == null || !bool.TryParse((string)body["IsSubscribed"], out var subscribed))
                    return Error(404, "There is no such list.");
                account["Subscriptions"][(string)list["ListName"]] = subscribed;
                return Json(Subscription(account, (JObject)list));
            });

            api.MapPost("/metadata/countries", (HttpContext ctx) => Authorized(ctx, out _)
                ? Json(new JArray(_content["Countries"].Select(c => new JObject { ["Name"] = c["Name"] })))
                : Error(401, "The access token is not valid."));

            api.MapPost("/metadata/states/{country}", (HttpContext ctx, string country) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var found = _content["Countries"].FirstOrDefault(c => string.Equals((string)c["Name"], country, StringComparison.OrdinalIgnoreCase));
                return found == null
                    ? Error(404, "There is no such country.")
                    : Json(new JArray(found["States"].Select(s => new JObject { ["Name"] = s })));
            });

            api.MapGet("/product/{sku}", (HttpContext ctx, string sku) =>
            {
                if (!Authorized(ctx, out _))
                    return Error(401, "The access token is not valid.");
                var product = _content["Products"].FirstOrDefault(p => string.Equals((string)p["Sku"], sku, StringComparison.OrdinalIgnoreCase));
                return product == null ? Error(404, $"No product has the SKU {sku}.") : Json(product);
            });

            api.MapGet("/product/image/{id}", (string id) =>
                _content["ProductImages"][id] is JValue image
                    ? Results.Bytes(Convert.FromBase64String((string)image), "image/png")
                    : Results.NotFound());
        }

        private bool Authorized(HttpContext ctx, out JObject account)
        {
            account = null;
            var header = ctx.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ") || !_tokens.TryGetValue(header.Substring(7), out var accountId))
                return false;
            account = FindById(accountId);
            return true;
        }

        private IResult Issue(HttpContext ctx, JObject account, JObject body)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = (string)account?["Id"] ?? "";
            ctx.Response.Headers[TokenHeader] = token;
            return Json(body);
        }

        private void SendPasswordMail(JObject account, string targetUrl)
        {
            var token = Guid.NewGuid().ToString("N");
            _passwordTokens[token] = (string)account["Id"];
            Console.WriteLine($"MAIL to={account["PrimaryEmailAddress"]} link={targetUrl}?passwordToken={token}");
        }

        private JObject Find(string email)
        {
            lock (_accounts)
                return _accounts.FirstOrDefault(a => string.Equals((string)a["PrimaryEmailAddress"], email, StringComparison.OrdinalIgnoreCase));
        }

        private JObject FindById(string id)
        {
            lock (_accounts)
                return _accounts.FirstOrDefault(a => (string)a["Id"] == id);
        }

        private static JObject Contact(JObject account)
        {
            var contact = (JObject)account.DeepClone();
            contact.Remove("Password");
            contact.Remove("Subscriptions");
            return contact;
        }

        private static JObject Subscription(JObject account, JObject list)
        {
            var subscription = (JObject)list.DeepClone();
            subscription["IsSubscribed"] = (bool?)account["Subscriptions"][(string)list["ListName"]] ?? false;
            return subscription;
        }

        private static async Task<JObject> Body(HttpContext ctx)
        {
            var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            return (string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text)) as JObject ?? new JObject();
        }

        private static IResult Json(JToken json, int status = 200) =>
            Results.Content(json.ToString(), "application/json", null, status);

        private static IResult Error(int status, string message) =>
            Json(new JObject { ["ExceptionMessage"] = message }, status);
    }
}
