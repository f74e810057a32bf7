/*
 * Page for one plan, looked up by the route's plan id: plans are reloaded whenever parameters
 * change, and copy and confirmed delete each save through the plan manager before navigating.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

[Route("/plan/{planId}/groups")]
public partial class PlanBreakdown
{
    #region Dependancies
    [Inject] 
    private IPlanManager _planManager { get; set; }

    [Inject] 
    private IDialogService _dialogService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }
    #endregion

    [Parameter] 
    public string PlanId { get; set; }

    private Plan _plan;

    private bool _loaded;

    protected override async Task OnParametersSetAsync()
    {
        await Load();
    }

    private async Task Load()
    {
        // Plans are loaded before the lookup; a missing id leaves _plan null, and _loaded is set
        // either way.
        await _planManager.Load();

        _planManager.Plans.TryGetValue(PlanId, out _plan);

        _loaded = true;
    }

    private async Task Copy()
    {
        Plan copiedPlan = _plan.Clone();
        // A fresh GUID gives the clone its own key, so adding it doesn't collide with the
        // original's entry.
        copiedPlan.Id = Guid.NewGuid().ToString();
        copiedPlan.Name = copiedPlan.Name + " Copy";
        _planManager.Plans.Add(copiedPlan.Id, copiedPlan);

        await _planManager.Save();

        _navigationManager.NavigateTo("/plan/" + copiedPlan.Id, false);
    }

    private async Task Delete()
    {
        DialogParameters parameters = new DialogParameters
        {
            { "OkButtonText", "Yeet It!" }
        };

        DialogOptions options = DialogHelper.StandardOptions;
        options.FullWidth = false;

        IDialogReference dialog = _dialogService.Show<ConfirmationModal>("Delete Plan", parameters, options);

        DialogResult dialogResult = await dialog.Result;

        // Only a confirmed dialog removes the plan; the removal is saved before navigating back to
        // the root.
        if (!dialogResult.Canceled)
        {
            _planManager.Plans.Remove(PlanId);

            await _planManager.Save();

            _navigationManager.NavigateTo("", false);
        }
    }

    private async Task Save()
    {
        await _planManager.Save();
    }
}
