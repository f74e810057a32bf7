/*
 * Sends plans to and fetches them from a shared-plan HTTP API, using the V1 storage classes as the
 * JSON shape in both directions. Share posts the plan, and GetSharedPlan downloads one by id and
 * returns it as a renamed domain plan.
 */
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Domain;
using System.Net.Http.Json;

namespace SatisfactoryPlanner.Client.Services.Sharing
{
  public interface IPlanSharingService
  {
    Task<SharePlanResponse> Share(Plan plan);
    Task<Plan> GetSharedPlan(string shareId);
  }

  public class PlanSharingService : IPlanSharingService
  {
    private readonly HttpClient _client;

    public PlanSharingService(HttpClient client)
    {
      _client = client;
    }

    public async Task<SharePlanResponse> Share(Plan plan)
    {
      // the API expects the v1 plan format
      var toShare = new V1.Plan(plan);
      var response = await _client.PostAsJsonAsync("/api/sharedplan/v1", toShare);
      // On a non-success status the caller gets this empty response, with a null ShareId and
      // Version 0, rather than an exception.
      var result = new SharePlanResponse();
      if (response.IsSuccessStatusCode)
      {
        result = await response.Content.ReadFromJsonAsync<SharePlanResponse>();
      }
      return result;
    }

    public async Task<Plan> GetSharedPlan(string shareId)
    {
      var response = await _client.GetAsync($"/api/sharedplan/{shareId}");

      // Any non-success status yields null rather than an exception.
      if (!response.IsSuccessStatusCode)
        return null;

      var responseContent = await response.Content.ReadFromJsonAsync<SharePlanResponse>();

      Plan plan = responseContent?.Plan.ToDomain().Clone();
      if (plan == null)
        return null;
      // The prefix marks the copy: a plan named "Iron" comes back as "Shared: Iron".
      plan.Name = "Shared: " + plan.Name;
      return plan;
    }
  }

  public class SharePlanResponse
  {
    public string ShareId { get; set; }
    public int Version { get; set; }
    public Saving.V1.Plan Plan { get; set; }
  }
}
