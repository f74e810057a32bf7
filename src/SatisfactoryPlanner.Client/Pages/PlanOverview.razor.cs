/*
 * Backs the page for a single plan chosen by the PlanId route value. Each time parameters are set,
 * the share button is reset and the plan manager reloads before the plan is looked up in its Plans
 * collection. Copy, Delete and Save change that shared collection and then call Save so the change
 * is persisted. Share sends the current plan to the sharing service and puts the resulting link on
 * the clipboard.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor;
using SatisfactoryPlanner.Client.Services;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Client.Services.Sharing;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

public partial class PlanOverview
{
    [Parameter]
    public string PlanId { get; set; }

    [Inject]
    private IWebAssemblyHostEnvironment _hostEnvironment { get; set; }

    [Inject]
    private IClipboardService _clipboardService { get; set; }

    [Inject]
    private IPlanManager _planManager { get; set; }

    [Inject]
    private IPlanSharingService _sharingService { get; set; }

    [Inject]
    private IDialogService _dialogService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    private string _shareLabel = "Share";
    private bool _shareDisabled;
    private Plan _plan;
    private bool _loaded;

    protected override async Task OnParametersSetAsync()
    {
        // Resetting before loading means a new PlanId never shows the previous plan's share
        // result.
        ResetShareButton();

        await Load();
    }

    private async Task Load()
    {
        await _planManager.Load();
        // A missing PlanId leaves _plan null, while _loaded still records that the lookup
        // finished.
        _planManager.Plans.TryGetValue(PlanId, out _plan);
        _loaded = true;
    }

    private async Task Copy()
    {
        var copiedPlan = _plan.Clone();
        copiedPlan.Name += " Copy";
        // The clone is keyed by its own Id, so it sits alongside the original rather than
        // replacing it.
        _planManager.Plans.Add(copiedPlan.Id, copiedPlan);
        
        await _planManager.Save();
        
        // Navigation waits for Save, so the copy is persisted before its page loads.
        _navigationManager.NavigateTo("/plan/" + copiedPlan.Id);
    }

    private async Task Share()
    {
        // The button stays disabled after both success and failure until ResetShareButton runs
        // again.
        _shareDisabled = true;
        var response = await _sharingService.Share(_plan);

        // A null or empty ShareId counts as failure.
        if (!string.IsNullOrEmpty(response.ShareId))
        {
            _shareLabel = "Copied!";
            // For a ShareId of abc, the link is the app base address followed by ?sharedPlan=abc.
            await _clipboardService.CopyToClipboard($"{_hostEnvironment.BaseAddress}?sharedPlan={response.ShareId}");
        }
        else
        {
            _shareLabel = "Oops!";
        }
    }

    private async Task Delete()
    {
        var parameters = new DialogParameters
        {
            { "OkButtonText", "Yeet It!" }
        };
        
        var options = DialogHelper.StandardOptions;
        options.FullWidth = false;
        
        var result = await _dialogService.Show<ConfirmationModal>("Delete Plan", parameters, options).Result;

        if (!result.Canceled)
        {
            // The plan is removed by the route PlanId only after the dialog is confirmed, and the
            // page then returns to the root.
            _planManager.Plans.Remove(PlanId);
            await _planManager.Save();
            _navigationManager.NavigateTo("");
        }
    }

    private void ResetShareButton()
    {
        _shareLabel = "Share";
        _shareDisabled = false;
    }

    private async Task Save()
    {
        await _planManager.Save();
    }
}
