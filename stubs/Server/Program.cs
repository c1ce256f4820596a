// Stand-in for the Sitecore CMS and the CRM REST API: one server answering both from a content file.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Ralrevel.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:5080");

var content = JObject.Parse(File.ReadAllText(builder.Configuration["content"] ?? Path.Combine(AppContext.BaseDirectory, "content.json")));
var app = builder.Build();
var crm = new Crm((JObject)content["Crm"]);
crm.Map(app.MapGroup("/api"));
SitecoreServer.Map(app, (JObject)content["Sitecore"], crm.SsoTokens);
app.Run();
