/*
 * Code-behind for a yes/no dialog: Confirm closes the hosting MudBlazor dialog with an Ok result
 * of true, and Cancel closes it as cancelled.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SatisfactoryPlanner.Client.Pages;

public partial class ConfirmationModal
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Parameter] public string OkButtonText { get; set; } = "Ok";

    void Confirm() => MudDialog.Close(DialogResult.Ok(true));

    async Task Cancel() => MudDialog.Cancel();
}
