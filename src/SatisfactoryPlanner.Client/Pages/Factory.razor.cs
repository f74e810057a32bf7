/*
 * Blazor page that shows and edits one factory of a saved plan, building its whole UI in code
 * through RenderTreeBuilder instead of Razor markup. On each parameter set it loads the plans
 * through IPlanManager and finds the plan, group and factory named by the route ids. Rendering
 * runs BuildRenderTree, then BuildGrid, which adds the toolbar, the name and duplicate fields, the
 * section table and two summary columns. User actions open MudBlazor dialogs. On a confirmed
 * result the handlers change the loaded factory in place, then call _planManager.Save() and
 * re-render. _loading keeps the page on a placeholder until the first Load has finished.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using SatisfactoryPlanner.Client.Services.Saving;
using SatisfactoryPlanner.Client.Shared;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Pages;

/// <summary>
/// The three route segments fill PlanId, GroupId and FactoryId, which Load uses as lookup keys.
/// </summary>
[Route("/plan/{planId}/group/{groupId}/factory/{factoryId}/")]
public class Factory : ComponentBase
{
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IDialogService _dialogService { get; set; }

    [Inject] private IPlanManager _planManager { get; set; }
    [Parameter] public string PlanId { get; set; }

    [Parameter] public string GroupId { get; set; }

    [Parameter] public string FactoryId { get; set; }

    /// <summary>
    /// Filled by Load. Save takes no arguments, so the handlers change these objects before they
    /// call it.
    /// </summary>
    private Plan _plan;

    private FactoryGroup _group;

    private Domain.Factory _factory;
    /// <summary>
    /// Starts true so the first render, which runs before Load's await finishes, shows the
    /// placeholder. Load sets it false even when nothing matched, and that case then renders
    /// "Factory Not Found".
    /// </summary>
    private bool _loading = true;

    /// <summary>
    /// Kept in step with the table's row selection through SelectedItemChanged.
    /// </summary>
    Domain.Section _selectedSection;

    /// <summary>
    /// Builds a new Factory on every read that shares _factory's Sections list but has a
    /// DuplicateMultiplier of 1. This lets the "Single Setup" column show one copy while the totals
    /// column uses the real multiplier. It is read three times per render, so three instances are
    /// made.
    /// </summary>
    private Domain.Factory SingleSetup =>
        new()
        {
            DuplicateMultiplier = 1,
            Sections = _factory.Sections,
        };

    /// <summary>
    /// Sequence numbers identify each call site for Blazor's diffing and need not be in order
    /// (Breadcrumbs uses 187 inside a fragment whose grid uses 5). Within one builder they must
    /// stay fixed and unique, so new calls need unused numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_loading)
        {
            builder.AddMarkupContent(0, "<p><em>Loading...</em></p>");
            return;
        }

        // Reached when any of the plan, group or factory lookups in Load returned null.
        if (_factory == null)
        {
            builder.AddMarkupContent(1, "<h1>Factory Not Found</h1>");
            return;
        }

        builder.OpenComponent<MudContainer>(2);
        builder.AddAttribute(3, "MaxWidth", MaxWidth.Large);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Breadcrumbs>(187);
            container.AddAttribute(188, "Plan", _plan);
            container.AddAttribute(189, "FactoryGroup", _group);
            container.AddAttribute(190, "Factory", _factory);
            container.CloseComponent();

            container.OpenComponent<MudGrid>(5);
            container.AddAttribute(6, "Spacing", 2);
            container.AddAttribute(7, "ChildContent", (RenderFragment)BuildGrid);
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<MudItem>(8);
        grid.AddAttribute(9, "xs", 12);
        grid.AddAttribute(10, "ChildContent", (RenderFragment)BuildToolbar);
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(26);
        grid.AddAttribute(27, "xs", 9);
        grid.AddAttribute(28, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(29);
            item.AddAttribute(30, "Label", "Factory Name");
            item.AddAttribute(31, "Variant", Variant.Text);
            // ValueChanged only updates the name in memory; the plan is written to storage when
            // the field loses focus.
            item.AddAttribute(32, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, Save));
            item.AddAttribute(33, "Value", _factory.Name);
            item.AddAttribute(34, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _factory.Name = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(36);
        grid.AddAttribute(37, "xs", 3);
        grid.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudNumericField<int>>(39);
            item.AddAttribute(40, "Label", "Duplicated");
            item.AddAttribute(41, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, Save));
            item.AddAttribute(42, "Variant", Variant.Text);
            // Min and Max only limit what the field accepts from the user; DuplicateMultiplier
            // itself is not checked here.
            item.AddAttribute(43, "Min", 1);
            item.AddAttribute(44, "Max", 25000);
            item.AddAttribute(45, "Value", _factory.DuplicateMultiplier);
            item.AddAttribute(46, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => _factory.DuplicateMultiplier = value));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(48);
        grid.AddAttribute(49, "xs", 12);
        grid.AddAttribute(50, "ChildContent", (RenderFragment)BuildSectionTable);
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(154);
        grid.AddAttribute(155, "xs", 6);
        grid.AddAttribute(156, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(157);
            item.AddAttribute(158, "Typo", Typo.h6);
            item.AddAttribute(159, "ChildContent", (RenderFragment)(text => text.AddContent(160, "Single Setup")));
            item.CloseComponent();

            item.OpenComponent<PowerLabel>(162);
            // SingleSetup is evaluated separately for each attribute, giving separate but
            // equivalent instances.
            item.AddAttribute(163, "PowerProduced", SingleSetup.PowerProduced);
            item.AddAttribute(164, "PowerUsed", SingleSetup.PowerUsed);
            item.CloseComponent();

            item.OpenComponent<InputOutputs>(166);
            item.AddAttribute(167, "Item", SingleSetup);
            // Clicking an item in the single setup opens a quick-add dialog: outputs search for
            // recipes producing the item, inputs for recipes consuming it.
            item.AddAttribute(168, "OutputButtonPressed",
                EventCallback.Factory.Create<Throughput>(this, QuickAddOutput));
            item.AddAttribute(169, "InputButtonPressed",
                EventCallback.Factory.Create<Throughput>(this, QuickAddInput));
            item.CloseComponent();
        }));
        grid.CloseComponent();

        grid.OpenComponent<MudItem>(171);
        grid.AddAttribute(172, "xs", 6);
        grid.AddAttribute(173, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(174);
            item.AddAttribute(175, "Typo", Typo.h6);
            item.AddAttribute(176, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(177, "Totals multiplied ");
                // Shows the current multiplier, e.g. "Totals multiplied 4 times" when
                // DuplicateMultiplier is 4.
                text.AddContent(178, _factory.DuplicateMultiplier);
                text.AddContent(179, " times");
            }));
            item.CloseComponent();

            item.OpenComponent<PowerLabel>(181);
            item.AddAttribute(182, "PowerProduced", _factory.PowerProduced);
            item.AddAttribute(183, "PowerUsed", _factory.PowerUsed);
            item.CloseComponent();

            item.OpenComponent<InputOutputs>(185);
            item.AddAttribute(186, "Item", _factory);
            item.CloseComponent();
        }));
        grid.CloseComponent();
    }

    private void BuildToolbar(RenderTreeBuilder item)
    {
        item.OpenComponent<MudToolBar>(11);
        item.AddAttribute(12, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<MudText>(13);
            toolbar.AddAttribute(14, "Typo", Typo.h3);
            toolbar.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _factory.Name)));
            toolbar.CloseComponent();

            toolbar.OpenComponent<MudSpacer>(18);
            toolbar.CloseComponent();

            toolbar.OpenComponent<MudFab>(20);
            // Opens a confirmation dialog before the factory is removed.
            toolbar.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            toolbar.AddAttribute(22, "StartIcon", Icons.Material.Filled.Delete);
            toolbar.AddAttribute(23, "Color", Color.Error);
            toolbar.AddAttribute(24, "Size", Size.Small);
            toolbar.CloseComponent();
        }));
        item.CloseComponent();
    }

    private void BuildSectionTable(RenderTreeBuilder item)
    {
        item.OpenComponent<MudTable<Domain.Section>>(51);
        // The table reads the live Sections list, so adds and removes show up on the next render
        // without rebinding.
        item.AddAttribute(52, "Items", _factory.Sections);
        item.AddAttribute(53, "Dense", false);
        item.AddAttribute(54, "Hover", true);
        item.AddAttribute(55, "Striped", true);
        item.AddAttribute(56, "SelectedItem", _selectedSection);
        item.AddAttribute(57, "SelectedItemChanged",
            EventCallback.Factory.Create<Domain.Section>(this, value => _selectedSection = value));
        item.AddAttribute(58, "ToolBarContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<MudText>(59);
            toolbar.AddAttribute(60, "Typo", Typo.h6);
            toolbar.AddAttribute(61, "ChildContent", (RenderFragment)(text => text.AddContent(62, "Recipe Selections")));
            toolbar.CloseComponent();

            toolbar.OpenComponent<MudSpacer>(64);
            toolbar.CloseComponent();

            toolbar.OpenComponent<MudButton>(66);
            toolbar.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSection));
            toolbar.AddAttribute(68, "Variant", Variant.Filled);
            toolbar.AddAttribute(69, "Color", Color.Primary);
            toolbar.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, "Add Selection")));
            toolbar.CloseComponent();
        }));
        item.AddAttribute(72, "ColGroup", (RenderFragment)(cols =>
            cols.AddMarkupContent(73,
                "<col>\n<col>\n<col>\n<col style=\"width: 100px;\">\n<col style=\"width: 100px;\">\n<col style=\"width: 50px;\">\n<col style=\"width: 50px;\">")));
        item.AddAttribute(74, "HeaderContent", (RenderFragment)(header =>
        {
            // Each call uses numbers sequence through sequence+5, so starting values are spaced at
            // least six apart (75, 82, 93, 100) to keep them from overlapping. A section without a
            // recipe sorts by null.
            AddSortableHeader(header, 75, x => x.Recipe?.Name, "Recipe");
            AddSortableHeader(header, 82, x => x.Recipe?.Building.Name, "Building");

            header.OpenComponent<MudTh>(89);
            header.AddAttribute(90, "ChildContent", (RenderFragment)(cell => cell.AddContent(91, "Outputs")));
            header.CloseComponent();

            AddSortableHeader(header, 93, x => x.Quantity, "Building Count");
            AddSortableHeader(header, 100, x => x.Power, "Power Clock");

            header.OpenComponent<MudTh>(107);
            header.AddAttribute(108, "ChildContent", (RenderFragment)(cell => cell.AddContent(109, "Delete")));
            header.CloseComponent();
        }));
        // The row template receives each Section as context, and every cell and button in the row
        // closes over it.
        item.AddAttribute(110, "RowTemplate", (RenderFragment<Domain.Section>)(context => row =>
        {
            row.OpenComponent<MudTd>(111);
            row.AddAttribute(112, "DataLabel", "Recipe");
            row.AddAttribute(113, "ChildContent", (RenderFragment)(cell => cell.AddContent(114, context.Recipe?.Name)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(116);
            row.AddAttribute(117, "DataLabel", "Building");
            row.AddAttribute(118, "ChildContent",
                (RenderFragment)(cell => cell.AddContent(119, context.Recipe?.Building.Name)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(121);
            row.AddAttribute(122, "DataLabel", "Output");
            row.AddAttribute(123, "ChildContent", (RenderFragment)(cell =>
            {
                // Reusing sequence 124 inside the loop is valid; Blazor tells the repeated entries
                // apart by position.
                foreach (var output in context.Outputs)
                {
                    cell.OpenComponent<ThroughputItem>(124);
                    cell.AddAttribute(125, "Throughput", output);
                    cell.CloseComponent();
                }
            }));
            row.CloseComponent();

            row.OpenComponent<MudTd>(127);
            row.AddAttribute(128, "DataLabel", "Building Count");
            row.AddAttribute(129, "ChildContent",
                (RenderFragment)(cell => cell.AddContent(130, context.Quantity.ToString("0.####"))));
            row.CloseComponent();

            row.OpenComponent<MudTd>(132);
            row.AddAttribute(133, "DataLabel", "Power Clock");
            row.AddAttribute(134, "ChildContent", (RenderFragment)(cell => cell.AddContent(135, context.Power)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(137);
            row.AddAttribute(138, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudButtonGroup>(139);
                cell.AddAttribute(140, "Color", Color.Primary);
                cell.AddAttribute(141, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<MudIconButton>(142);
                    buttons.AddAttribute(143, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => EditRow(context)));
                    buttons.AddAttribute(144, "Icon", Icons.Material.Filled.Edit);
                    buttons.AddAttribute(145, "Color", Color.Primary);
                    buttons.AddAttribute(146, "Size", Size.Small);
                    buttons.CloseComponent();

                    buttons.OpenComponent<MudIconButton>(148);
                    buttons.AddAttribute(149, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRow(context)));
                    buttons.AddAttribute(150, "Icon", Icons.Material.Filled.Delete);
                    buttons.AddAttribute(151, "Color", Color.Error);
                    buttons.AddAttribute(152, "Size", Size.Small);
                    buttons.CloseComponent();
                }));
                cell.CloseComponent();
            }));
            row.CloseComponent();
        }));
        item.CloseComponent();
    }

    /// <summary>
    /// Adds a header cell with a MudTableSortLabel that sorts rows by the given key. It uses six
    /// consecutive sequence numbers starting at sequence.
    /// </summary>
    private static void AddSortableHeader(RenderTreeBuilder header, int sequence,
        Func<Domain.Section, object> sortBy, string title)
    {
        header.OpenComponent<MudTh>(sequence);
        header.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudTableSortLabel<Domain.Section>>(sequence + 2);
            cell.AddAttribute(sequence + 3, "SortBy", sortBy);
            cell.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(label => label.AddContent(sequence + 5, title)));
            cell.CloseComponent();
        }));
        header.CloseComponent();
    }

    /// <summary>
    /// Runs whenever route parameters change, so moving to another factory reloads. _loading is not
    /// set back to true, so the old content stays visible until the new lookup finishes.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await Load();
    }

    /// <summary>
    /// Reloads the plans every time, then resolves plan, group and factory in turn. A miss at any
    /// level leaves that field and the ones after it null.
    /// </summary>
    private async Task Load()
    {
        await _planManager.Load();

        // The bool result is ignored. On a miss the out value is the default null, which the ?.
        // chain below handles.
        _planManager.Plans.TryGetValue(PlanId, out var plan);
        _plan = plan;
        _group = plan?.FactoryGroups.FirstOrDefault(x => x.Id == GroupId);
        _factory = _group?.Factories.FirstOrDefault(x => x.Id == FactoryId);
        _loading = false;
    }

    /// <summary>
    /// The page only hands the factory to the dialog. On a confirmed result it saves and
    /// re-renders, so any new section comes from what the dialog did with that factory.
    /// </summary>
    async Task AddSection()
    {
        var parameters = new DialogParameters
        {
            { "Factory", _factory },
        };

        var dialog = _dialogService.Show<NewSectionModal>("New Recipe Selection", parameters,
            DialogHelper.StandardOptions);

        var result = await dialog.Result;

        if (!result.Canceled)
        {
            await _planManager.Save();

            StateHasChanged();
        }
    }

    /// <summary>
    /// The confirmation dialog uses StandardOptions with FullWidth switched off.
    /// </summary>
    async Task Delete()
    {
        var parameters = new DialogParameters
        {
            {
                "OkButtonText", "Yeet It!"
            },
        };

        var options = DialogHelper.StandardOptions;
        options.FullWidth = false;
        var dialog = _dialogService.Show<ConfirmationModal>("Delete Factory", parameters, options);
        var result = await dialog.Result;

        if (!result.Canceled)
        {
            // The factory is removed before saving so the deletion is persisted. Navigation to the
            // group page comes last, because this page would render "not found" for the removed
            // id.
            _group.Factories.Remove(_factory);
            await Save();

            _navigationManager.NavigateTo($"/plan/{PlanId}/group/{GroupId}");
        }
    }

    /// <summary>
    /// The dialog edits a copy holding only RecipeId, Quantity and Power. Cancelling leaves the
    /// real section untouched. On confirm, the three values returned are copied back into the
    /// section the table shows.
    /// </summary>
    private async Task EditRow(Domain.Section section)
    {
        var edit = new Domain.Section
        {
            RecipeId = section.RecipeId,
            Quantity = section.Quantity,
            Power = section.Power,
        };

        var parameters = new DialogParameters
        {
            { "Section", edit },
        };

        var dialog = _dialogService.Show<EditSectionModal>("Edit Recipe Selection", parameters,
            DialogHelper.StandardOptions);

        var result = await dialog.Result;

        if (!result.Canceled)
        {
            var data = result.Data as Domain.Section;

            section.RecipeId = data.RecipeId;
            section.Quantity = data.Quantity;
            section.Power = data.Power;
            await _planManager.Save();
            StateHasChanged();
        }
    }

    /// <summary>
    /// Deletes at once without a confirmation dialog, then saves and re-renders.
    /// </summary>
    private async Task DeleteRow(Domain.Section section)
    {
        _factory.Sections.Remove(section);
        await Save();
        StateHasChanged();
    }

    /// <summary>
    /// Writes "Saving" to the console before every save made through this method.
    /// </summary>
    private async Task Save()
    {
        Console.WriteLine("Saving");
        await _planManager.Save();
    }

    /// <summary>
    /// Offers every recipe that lists the clicked item among its inputs; an empty array is still
    /// passed to the dialog.
    /// </summary>
    private async Task QuickAddInput(Throughput obj)
    {
        var recipes = Recipes.All.Where(x => x.Inputs.Any(y => y.ItemId == obj.ItemId)).ToArray();

        await AddSectionByModal(obj, recipes, true);
    }

    /// <summary>
    /// Offers every recipe that lists the clicked item among its outputs.
    /// </summary>
    private async Task QuickAddOutput(Throughput obj)
    {
        var recipes = Recipes.All.Where(x => x.Outputs.Any(y => y.ItemId == obj.ItemId)).ToArray();

        await AddSectionByModal(obj, recipes);
    }

    /// <summary>
    /// Lets the user pick one of the recipes and adds a section sized to match the clicked
    /// throughput. A cancelled dialog, or data that is not a Recipe, gives null and adds nothing.
    /// </summary>
    private async Task AddSectionByModal(Throughput throughput, Recipe[] recipes, bool useInputs = false)
    {
        var parameters = new DialogParameters
        {
            { "Recipes", recipes },
        };

        var options = DialogHelper.StandardOptions;
        options.FullWidth = false;
        var dialog = _dialogService.Show<QuickAddSectionModal>("Quick Add", parameters, options);
        var result = await dialog.Result;
        var recipe = result.Data as Recipe;

        if (recipe != null)
        {
            // Picks the recipe's matching input or output line, depending on which side of the
            // single setup was clicked.
            var item = useInputs
                ? recipe.Inputs.FirstOrDefault(x => x.ItemId == throughput.ItemId)
                : recipe.Outputs.FirstOrDefault(x => x.ItemId == throughput.ItemId);

            // Stops when the recipe has no line for the item or that line's rate is zero, since
            // the rate is the divisor below.
            if (item == null || item.PerMinute == 0) return;

            // Quantity is the number of buildings needed to match the clicked rate at 100% clock.
            // For example, 60 per minute against a recipe rate of 40 per minute gives 1.5
            // buildings.
            var section = new Domain.Section
            {
                RecipeId = recipe.Id,
                Power = 100,
                Quantity = throughput.PerMinute / item.PerMinute,
            };

            _factory.Sections.Add(section);
            await _planManager.Save();

            StateHasChanged();
        }
    }
}
