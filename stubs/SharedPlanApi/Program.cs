// Stand-in for the plan-sharing web API that PlanSharingService calls, which is not part of this
// repository. It keeps the shared plans in memory for as long as it runs, and lets pages served
// from this machine call it.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.SetIsOriginAllowed(origin => new Uri(origin).IsLoopback).AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();
app.UseCors();

var plans = new ConcurrentDictionary<string, JsonNode>();

app.MapPost("/api/sharedplan/v1", (JsonNode plan) =>
{
    var shareId = Guid.NewGuid().ToString("N");
    plans[shareId] = plan;
    return Results.Ok(new { shareId, version = 1, plan });
});

app.MapGet("/api/sharedplan/{shareId}", (string shareId) =>
    plans.TryGetValue(shareId, out var plan) ? Results.Ok(new { shareId, version = 1, plan }) : Results.NotFound());

app.Run("http://localhost:7071");
