// Stand-in for the BlazorApplicationInsights telemetry package, which no registry here serves.
// It holds only what the app calls: the component renders nothing and the registration adds nothing.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace BlazorApplicationInsights;

public class ApplicationInsightsComponent : ComponentBase
{
}

public static class ApplicationInsightsServiceCollectionExtensions
{
    public static IServiceCollection AddBlazorApplicationInsights(this IServiceCollection services) => services;
}
