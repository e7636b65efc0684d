// Stand-in for the app's member web service (the product's own server, which can't be had here).
// A small ASP.NET Core service on 127.0.0.1 (port from the first argument, default 5080) that
// answers the app's calls under /ecmidservice/api/{name}: JSON bodies in, JSON or plain text out,
// with the state kept in memory for the run (loaded from seed.json beside the dll). The app reaches
// it through an HTTP proxy setting, so requests may arrive in absolute form; only the path counts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using MemberService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELVONIA.Models;

int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : 5080;
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
var app = builder.Build();

// One console line per request: method, path, status.
app.Use(async (context, next) =>
{
    await next(context);
    Console.WriteLine($"{context.Request.Method} {context.Request.Path} {context.Response.StatusCode}");
});

IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8);
IResult Text(string value, int status = 200) => Results.Text(value, "text/plain", Encoding.UTF8, status);

// Each call: its name, and what it does with the request body (a JObject, {} when empty).
var calls = new Dictionary<string, Func<JObject, IResult>>(StringComparer.OrdinalIgnoreCase)
{
    ["Login"] = b => Json(store.Login(b.ToObject<Member>())),
    ["GetActivities"] = b => Json(store.GetActivities()),
    ["GetMyCPDScore"] = b => Json(store.GetMyCPDScore(b.ToObject<Member>())),
    ["SavePointRequest"] = b => Text(store.SavePointRequest(b.ToObject<PointsRequest>(), b.ToObject<AttachmentsIn>())),
    ["GetMembersYearlyData"] = b => Json(store.GetMembersYearlyData(b.ToObject<Member>())),
    ["GetMyCurrentYearData"] = b => Json(store.GetMyCurrentYearData(b.ToObject<ActivityListIn>())),
    ["ResetPassword"] = b => Text(store.ResetPassword(b.ToObject<Member>())),
    ["Reset"] = b => Text(store.ResetPassword(b.ToObject<Member>())),
    ["EmailExist"] = b => Text(store.EmailExist(b.ToObject<Member>())),
    ["GetMyScore"] = b => Json(store.GetMyScore(b.ToObject<Member>())),
    ["SaveContactData"] = b => Text(store.SaveContactData(b.ToObject<ContactModel>(), b.ToObject<AttachmentsIn>())),
    ["SendResetLink"] = b => Text(store.SendResetLink(b.ToObject<Member>())),
    ["ErrorlogEntry"] = b => Json(store.ErrorlogEntry(b.ToObject<ErrorLogIn>())),
    ["CheckLatestVersion"] = b => Text(store.CheckLatestVersion()),
    ["SaveAppDetails"] = b => Text(store.SaveAppDetails(b.ToObject<Member>())),
    ["Email_HelpRequired"] = b => Json(store.EmailHelpRequired(b.ToObject<ContactModel>())),
};

app.MapMethods("/ecmidservice/api/{name}", new[] { "GET", "POST" }, async (string name, HttpRequest request) =>
{
    if (!calls.TryGetValue(name, out var call)) return Text("unknown call " + name, 404);
    string text;
    using (var reader = new StreamReader(request.Body, Encoding.UTF8))
        text = await reader.ReadToEndAsync();
    try
    {
        JObject body = string.IsNullOrWhiteSpace(text) ? new JObject()
            : JToken.Parse(text) as JObject ?? throw new BadRequestException("the body must be a JSON object");
        lock (store) return call(body);
    }
    catch (Exception e) when (e is JsonException or FormatException or ArgumentException) { return Text("bad JSON: " + e.Message, 400); }
    catch (BadRequestException e) { return Text(e.Message, 400); }
    catch (NotFoundException e) { return Text(e.Message, 404); }
});

Console.WriteLine($"MemberService (stand-in for the member web service) on http://127.0.0.1:{port}/ecmidservice/api/ " +
    $"with {store.Members.Count} members, {store.Activities.Count} activities, {store.Claims.Count} claims");
app.Run();
