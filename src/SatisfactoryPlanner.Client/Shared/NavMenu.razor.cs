/*
 * Navigation menu that lists the saved plans from IPlanManager and opens MudBlazor dialogs to
 * create plans, factory groups and factories, navigating to the new item's page when a dialog is
 * confirmed. Each parameter change reloads the plans and subscribes to PlansChanged, which
 * refreshes the cached array and rerenders; Dispose removes that handler.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Client.Pages;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Shared;

public partial class NavMenu : ComponentBase, IDisposable
{
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;
    [Inject] private IPlanManager _planManager { get; set; } = default!;
    [Parameter] public string? PlanId { get; set; }
    
    /// <summary>
    /// Snapshot of the manager's plan values, empty until the first load completes.
    /// </summary>
    private Plan[] _plans = Array.Empty<Plan>();

    protected override async Task OnParametersSetAsync()
    {
        await Load();
    }

    private async Task Load()
    {
        await _planManager.Load();
        _plans = _planManager.Plans.Values.ToArray();
        // Removing the handler first keeps one subscription, since Load runs on every parameter
        // set.
        _planManager.PlansChanged -= OnPlansChanged;
        _planManager.PlansChanged += OnPlansChanged;
    }

    public void Dispose() => _planManager.PlansChanged -= OnPlansChanged;

    private void OnPlansChanged(object? sender, EventArgs e)
    {
        _plans = _planManager.Plans.Values.ToArray();
        // Needed because the event comes from outside the component's own render cycle.
        StateHasChanged();
    }

    private async Task AddPlan()
    {
        var dialog = _dialogService.Show<NewPlanModal>("New Plan", DialogHelper.StandardOptions);
        
        var response = await dialog.Result;

        if (!response.Canceled)
        {
            // The dialog's result data becomes the plan id in the route, navigating client-side
            // without replacing history.
            _navigationManager.NavigateTo($"/plan/{response.Data}/", false, false);
        }
    }

    private async Task AddFactoryGroup(Plan plan)
    {
        var options = new DialogParameters { { "Plan", plan} };
        
        var dialog = _dialogService.Show<NewFactoryGroupModal>("New Factory Group", options, DialogHelper.StandardOptions);
        
        var response = await dialog.Result;
        
        if (!response.Canceled)
        {
            // The route nests the new group's id, returned by the dialog, under the plan.
            _navigationManager.NavigateTo($"/plan/{plan.Id}/group/{response.Data}/", false, false);
        }
    }
    
    private async Task AddFactory(Plan plan, FactoryGroup group)
    {
        var options = new DialogParameters { { "FactoryGroup", group } };
        
        var dialog = _dialogService.Show<NewFactoryModal>("New Factory", options, DialogHelper.StandardOptions);
        
        var response = await dialog.Result;
        
        if (!response.Canceled)
        {
            // Builds the nested route from the plan, the group and the new factory's id returned
            // by the dialog.
            _navigationManager.NavigateTo($"/plan/{plan.Id}/group/{group.Id}/factory/{response.Data}/", false, false);
        }
    }
}
