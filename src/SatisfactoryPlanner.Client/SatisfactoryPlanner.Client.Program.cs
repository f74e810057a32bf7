/*
 * Sets up and starts the WebAssembly client. It mounts the root App component and registers an
 * HttpClient whose base address depends on where the app is hosted. It then adds telemetry, local
 * storage, MudBlazor and the app's plan, sharing and clipboard services before running the host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SatisfactoryPlanner.Client;
using SatisfactoryPlanner.Client.Shared;
using BlazorApplicationInsights;
using Blazored.LocalStorage;
using MudBlazor.Services;
using System.Net.Http;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Client.Services.Sharing;
using SatisfactoryPlanner.Client.Services;
#pragma warning disable 1591

namespace SatisfactoryPlanner.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");

            // This is a substring match on the base address, so any host URL containing
            // "localhost" sends HTTP calls to the fixed local port 7071 instead of the app's own
            // origin.
            if (builder.HostEnvironment.BaseAddress.Contains("localhost"))
            {
                builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri("http://localhost:7071") });
            } else
            {
                builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
            }

            builder.Services.AddBlazorApplicationInsights();

            builder.Services.AddBlazoredLocalStorage();

            builder.Services.AddMudServices();

            // A singleton, so every consumer shares one plan manager instance, unlike the scoped
            // sharing and clipboard services below.
            builder.Services.AddSingleton<IPlanManager, PlanManager>();
            builder.Services.AddScoped<IPlanSharingService, PlanSharingService>();
            builder.Services.AddScoped<IClipboardService, ClipboardService>();

            // All registrations must come before Build, because the built host's service provider
            // takes no further services.
            await builder.Build().RunAsync();
        }
    }
}
