/*
 * Code-behind for a dialog that edits a Section: Add validates the bound form, then closes the
 * dialog and returns the same Section object, while Cancel dismisses it without a result.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

public partial class EditSectionModal
{
    private MudForm _form;

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Parameter] public Section Section { get; set; }

    void Cancel() => MudDialog.Cancel();

    async Task Add()
    {
        // Verify that the fields have valid data.
        await _form.Validate();
        // An invalid form returns early and leaves the dialog open for correction.
        if (!_form.IsValid) return;

        MudDialog.Close(DialogResult.Ok(Section));
    }
}
