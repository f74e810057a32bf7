/*
 * Gives each UI test a bUnit context wired like the running client, with an in-memory sharing API.
 * Helpers start the app at a path with seeded storage, find and click buttons, wait on assertions
 * and read back what the app saved. A test calls Start first, because every helper that touches
 * App needs that render. Saved data is checked through the last local storage write, not by asking
 * the plan manager.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using BlazorApplicationInsights;
using Blazored.LocalStorage;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using SatisfactoryPlanner.Client;
using SatisfactoryPlanner.Client.Services;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Client.Services.Sharing;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Tests;

/// <summary>
/// Renders the whole app (App, its router, layout and menus) with the services Program registers;
/// bUnit's JS interop stands in for the browser's local storage and clipboard.
/// </summary>
public abstract class AppTest : BunitContext, IAsyncLifetime
{
    protected AppTest()
    {
        // Loose mode answers unplanned JS calls with defaults, so with no seeded JSON, getItem
        // returns null and the app starts with no plans.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new HostEnvironment());
        // Every request from the client's HttpClient goes to Api, so sharing never reaches a
        // network.
        Services.AddScoped(_ => new HttpClient(Api) { BaseAddress = new Uri("http://localhost:7071") });
        Services.AddBlazorApplicationInsights();
        Services.AddBlazoredLocalStorage();
        Services.AddMudServices();
        Services.AddSingleton<IPlanManager, PlanManager>();
        Services.AddScoped<IPlanSharingService, PlanSharingService>();
        Services.AddScoped<IClipboardService, ClipboardService>();
    }

    protected FakeSharingApi Api { get; } = new();

    protected IRenderedComponent<App> App { get; private set; } = null!;

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    protected string Path => "/" + Navigation.ToBaseRelativePath(Navigation.Uri);

    /// <summary>
    /// The plans as the app last wrote them to local storage, read back through the V1 shape.
    /// </summary>
    protected Dictionary<string, V1.Plan> Stored => JsonSerializer.Deserialize<Dictionary<string, V1.Plan>>(StoredJson)!;

    /// <summary>
    /// Argument 1 of localStorage.setItem is the value written; Last throws if the app has not
    /// saved yet.
    /// </summary>
    protected string StoredJson => (string)JSInterop.Invocations["localStorage.setItem"].Last().Arguments[1]!;

    /// <summary>
    /// The getItem answer is set up before Render so it is in place for the app's first read.
    /// </summary>
    protected IRenderedComponent<App> Start(string path, string? storedJson = null)
    {
        if (storedJson != null)
        {
            JSInterop.Setup<string>("localStorage.getItem", "plans").SetResult(storedJson);
        }

        Navigation.NavigateTo(path);
        return App = Render<App>();
    }

    /// <summary>
    /// Seeds storage the way the app keeps it: a JSON object mapping each plan id to its V1.Plan
    /// form.
    /// </summary>
    protected IRenderedComponent<App> Start(string path, params Plan[] plans) =>
        Start(path, JsonSerializer.Serialize(plans.ToDictionary(x => x.Id, x => new V1.Plan(x))));

    /// <summary>
    /// Runs the navigation on the renderer's dispatcher, for use after Start has rendered App.
    /// </summary>
    protected void Go(string path) => App.InvokeAsync(() => Navigation.NavigateTo(path));

    /// <summary>
    /// Matches buttons and nav links by trimmed text, ignoring case, and retries for up to five
    /// seconds. scope is a CSS prefix such as .mud-dialog that limits the search to that element.
    /// </summary>
    protected IElement Button(string text, string scope = "")
    {
        IElement? found = null;
        Until(() => Assert.NotNull(found = App.FindAll($"{scope} button, {scope} .mud-nav-link")
            .FirstOrDefault(x => x.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase))));
        return found!;
    }

    protected void Click(string text, string scope = "") => Button(text, scope).Click();

    protected void Until(Action assertion) => App.WaitForAssertion(assertion, TimeSpan.FromSeconds(5));

    protected string Main => Text(App.Find(".mud-main-content"));

    protected string Menu => Text(App.Find(".mud-drawer"));

    /// <summary>
    /// Collapses runs of whitespace to single spaces, so assertions can compare flat sentences.
    /// </summary>
    protected static string Text(IElement element) => Regex.Replace(element.TextContent, @"\s+", " ").Trim();

    /// <summary>
    /// One group, Plates, holding one factory, Rip Line, with a single reinforced iron plate
    /// assembler at 100%. Tests rely on its 15 MW draw and its Screw input.
    /// </summary>
    protected static Plan SamplePlan() => new()
    {
        Name = "Iron Works",
        FactoryGroups =
        [
            new FactoryGroup
            {
                Name = "Plates",
                Factories = [new Factory { Name = "Rip Line", Sections = [new Section { RecipeId = "reinforced-iron-plate", Quantity = 1, Power = 100 }] }],
            },
        ],
    };

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services can only be disposed asynchronously.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    private class HostEnvironment : IWebAssemblyHostEnvironment
    {
        public string Environment => "Development";
        public string BaseAddress => "http://localhost:5000/";
    }
}

/// <summary>
/// Answers as the sharing API does, keeping the posted plans in memory; Fail makes every answer a
/// server error.
/// </summary>
public class FakeSharingApi : HttpMessageHandler
{
    /// <summary>
    /// Posted plan JSON keyed by share id; entries are never removed.
    /// </summary>
    private readonly Dictionary<string, string> _plans = new();

    public bool Fail { get; set; }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
    {
        var path = request.RequestUri!.AbsolutePath;
        if (Fail)
        {
            return new HttpResponseMessage(HttpStatusCode.InternalServerError);
        }

        if (request.Method == HttpMethod.Post && path == "/api/sharedplan/v1")
        {
            // Ids count up from share1, so a test's first post gets share1.
            var shareId = $"share{_plans.Count + 1}";
            _plans[shareId] = await request.Content!.ReadAsStringAsync(token);
            return Answer(shareId);
        }

        // Any other request is a lookup: whatever follows /api/sharedplan/ is the share id, and
        // unknown ids get a 404.
        var id = path["/api/sharedplan/".Length..];
        return _plans.ContainsKey(id) ? Answer(id) : new HttpResponseMessage(HttpStatusCode.NotFound);
    }

    /// <summary>
    /// Embeds the stored JSON unchanged inside the envelope, marked as version 1.
    /// </summary>
    private HttpResponseMessage Answer(string shareId) => new(HttpStatusCode.OK)
    {
        Content = new StringContent($$"""{"shareId":"{{shareId}}","version":1,"plan":{{_plans[shareId]}}}""", Encoding.UTF8, "application/json"),
    };
}
