/*
 * Dialog that fills in a Section, starting at quantity 1 and power 100, and after validation
 * appends it to the given Factory's sections.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

public partial class NewSectionModal
{
    [CascadingParameter] 
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public Domain.Factory Factory { get; set; }

    public Section Section { get; set; } = new()
    {
        Quantity = 1,
        Power = 100
    };

    private MudForm _form;

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private async Task Add()
    {
        await _form.Validate();

        if (_form.IsValid)
        {
            // Only the in-memory factory changes here; nothing is saved, and the dialog result
            // only signals success.
            this.Factory.Sections.Add(Section);
            MudDialog.Close(DialogResult.Ok(true));
        }
    }
}
