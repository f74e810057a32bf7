/*
 * Dialog that validates a new Plan, adds it to the plan manager under its Id, saves, and closes
 * returning that Id to the caller.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

public partial class NewPlanModal
{
    [Inject] 
    private IPlanManager _planManager { get; set; }
    
    [CascadingParameter] 
    private MudDialogInstance MudDialog { get; set; }

    public Plan Plan { get; set; } = new();

    private readonly PlanValidator _validator = new();

    private MudForm _form;

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private async Task Add()
    {
        // Validation finishes before IsValid is read, so an invalid form keeps the dialog open and
        // nothing is added or saved.
        await _form.Validate();

        if (_form.IsValid)
        {
            _planManager.Plans.Add(Plan.Id, Plan);

            await _planManager.Save();

            MudDialog.Close(DialogResult.Ok(Plan.Id));
        }
    }
}
