/*
 * Dialog body offering the supplied Recipes; choosing one closes the cascaded dialog with that
 * recipe as an Ok result, and Cancel dismisses it.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

public partial class QuickAddSectionModal
{
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }
    
    [Parameter]
    public ICollection<Recipe> Recipes { get; set; }
    
    private MudForm _form;

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private void ReturnRecipe(Recipe recipe)
    {
        MudDialog.Close(DialogResult.Ok(recipe));
    }
}
