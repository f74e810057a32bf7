/*
 * Shows one factory group of a plan, chosen by the route's plan and group ids. Whenever parameters
 * are set, plans are reloaded through the plan manager and the plan and group are looked up again.
 * Deleting asks for confirmation, removes the group, saves through the manager and returns to the
 * plan page.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Internal;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;
 

[Route("/plan/{planId}/group/{groupId}/")]
public partial class Factories 
{
    [Inject]
    IPlanManager? _planManager { get; set; }

    [Inject]
    IDialogService? _dialogService { get; set; }

    [Inject]
    NavigationManager? _navigationManager { get; set; }

    [Parameter] public string? PlanId { get; set; }
    [Parameter] public string? GroupId { get; set; }

    private Plan? _plan;
    private FactoryGroup? _group;

    private bool _showSummary = false;

    protected override async Task OnParametersSetAsync()
    {
        await Load();
    }

    private bool _loading = true;

    private async Task Load()
    {
        await _planManager!.Load();

        // An unknown plan id leaves plan null, so both _plan and _group end up null.
        _planManager.Plans.TryGetValue(PlanId!, out var plan);
        
        _plan = plan;
        _group = plan?.FactoryGroups.FirstOrDefault(x => x.Id == GroupId); 

        _loading = false;
    }

    private async Task Delete()
    {
        var dialogParameters = new DialogParameters()
        {
            { "OkButtonText", "Yeet It!"}
        };

        var options = DialogHelper.StandardOptions;
        options.FullWidth = false;

        var dialog = await _dialogService!.Show<ConfirmationModal>("Delete Factory Group", dialogParameters, options).Result;

        if (!dialog.Canceled)
        {
            // This runs only when the dialog was not cancelled, and saving comes before navigation
            // so the removal is kept.
            _plan!.FactoryGroups.Remove(_group!);
            await _planManager!.Save();

            _navigationManager!.NavigateTo($"/plan/{PlanId}/");
        }
    }

    private async Task Save()
    {
        await _planManager!.Save();
    }
}
