/*
 * Drives the factory page through the whole app: adding, editing, deleting and sorting recipe
 * rows, quick-adding recipes for shortfalls and surpluses, saving name and duplicates, and
 * breadcrumbs. Each test seeds SamplePlan with chosen sections through Open, acts on the rendered
 * page, and checks both the rendered rows and what reached local storage.
 */
using Bunit;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Tests;

public class FactoryTests : AppTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own plan and ids.
    /// </summary>
    private readonly Plan _plan = SamplePlan();

    private string FactoryPath => $"/plan/{_plan.Id}/group/{_plan.FactoryGroups[0].Id}/factory/{_plan.FactoryGroups[0].Factories[0].Id}/";

    private Client.Services.Saving.V1.Factory StoredFactory => Stored[_plan.Id].FactoryGroups[0].Factories[0];

    /// <summary>
    /// Reads the rows of the first table, with cells flattened, empty cells dropped and rows joined
    /// by a bar. In Screw Constructor 60/min 1.5 100 the fields are recipe, building, rate,
    /// building count and clock.
    /// </summary>
    private string Rows => string.Join(" | ", App.FindAll(".mud-main-content .mud-table")[0].QuerySelectorAll("tbody tr")
        .Select(row => string.Join(" ", row.QuerySelectorAll("td").Select(Text).Where(x => x != ""))));

    /// <summary>
    /// Takes the last grid item whose text starts with the title, such as Single Setup or Totals
    /// multiplied.
    /// </summary>
    private string Panel(string title) => Text(App.FindAll(".mud-main-content .mud-grid-item").Last(x => x.TextContent.StartsWith(title)));

    /// <summary>
    /// Sections must be set before Start, because Start serializes the plan into storage. It
    /// returns once the Single Setup panel shows.
    /// </summary>
    private IRenderedComponent<Client.App> Open(params Section[] sections)
    {
        _plan.FactoryGroups[0].Factories[0].Sections = sections.ToList();
        Start(FactoryPath, _plan);
        Until(() => Assert.Contains("Single Setup", Main));
        return App;
    }

    [Fact]
    public void AddSelectionPicksARecipeAndAddsARow()
    {
        Open();
        Click("Add Selection");
        App.Find(".mud-dialog input").Input("iron");

        // Searching iron lists recipes in Recipes.All order, so index 4 below is Reinforced Iron
        // Plate.
        Until(() => Assert.Equal(["Iron Ore", "Iron Ingot", "Iron Plate", "Iron Rod", "Reinforced Iron Plate"],
            App.FindAll(".mud-popover-open .mud-list-item").Select(x => x.TextContent.Trim())));
        App.FindAll(".mud-popover-open .mud-list-item")[4].Click();
        Until(() => Assert.Contains("Screw", App.Find(".mud-dialog").TextContent));
        Click("Save", ".mud-dialog");

        Until(() => Assert.Equal("Reinforced Iron Plate Assembler 5/min 1 100", Rows));
        Assert.Equal("reinforced-iron-plate", Assert.Single(StoredFactory.Sections).RecipeId);
        // The panel shows the recipe's own rates, 30 plates and 60 screws a minute, for one
        // assembler at 100%.
        Assert.Contains("Power Used: 15 MW", Panel("Single Setup"));
        Assert.Contains("Iron Plate 30 per min Screw 60 per min", Panel("Single Setup"));
    }

    private static Section Section(string recipeId, double quantity = 1, double power = 100) =>
        new() { RecipeId = recipeId, Quantity = quantity, Power = power };

    /// <summary>
    /// Button 0 of a row edits it and button 1 deletes it.
    /// </summary>
    private void RowButton(int row, int button) =>
        App.FindAll(".mud-main-content .mud-table")[0].QuerySelectorAll("tbody tr")[row].QuerySelectorAll("button")[button].Click();

    /// <summary>
    /// Clicks the first button in the Single Setup row that names the item, which opens the recipe
    /// choice for it.
    /// </summary>
    private void PressQuickAdd(string item) =>
        App.FindAll(".mud-main-content .mud-grid-item").Last(x => x.TextContent.StartsWith("Single Setup"))
            .QuerySelectorAll("tr").First(x => x.TextContent.Contains(item)).QuerySelector("button")!.Click();

    private void QuickAdd(string item, string recipe)
    {
        PressQuickAdd(item);
        Click(recipe, ".mud-dialog");
        Until(() => Assert.Empty(App.FindAll(".mud-dialog")));
    }

    [Fact]
    public void EditingARowChangesItOnSaveAndNotOnCancel()
    {
        Open(Section("reinforced-iron-plate"));

        RowButton(0, 0);
        // Input 1 of the edit dialog is the building count and input 2 is the clock.
        App.WaitForElements(".mud-dialog input")[1].Input("3");
        Click("Cancel", ".mud-dialog");
        Until(() => Assert.Empty(App.FindAll(".mud-dialog")));
        Assert.Equal("Reinforced Iron Plate Assembler 5/min 1 100", Rows);

        RowButton(0, 0);
        App.WaitForElements(".mud-dialog input")[1].Input("2");
        App.Find(".mud-dialog").QuerySelectorAll("input")[2].Input("50");
        Click("Save", ".mud-dialog");
        Until(() => Assert.Equal("Reinforced Iron Plate Assembler 5/min 2 50", Rows));
        Assert.Equal((2, 50), (StoredFactory.Sections[0].Quantity, StoredFactory.Sections[0].Power));
    }

    [Fact]
    public void DeletingARowAndThenTheFactoryAfterAsking()
    {
        Open(Section("reinforced-iron-plate"), Section("screw", 1.5));

        RowButton(0, 1);
        Until(() => Assert.Equal("Screw Constructor 60/min 1.5 100", Rows));
        Assert.Equal("screw", Assert.Single(StoredFactory.Sections).RecipeId);

        // Deleting the factory asks first and then returns to its group's page.
        App.Find(".mud-toolbar .mud-fab").Click();
        Click("Yeet It!", ".mud-dialog");
        Until(() => Assert.Equal($"/plan/{_plan.Id}/group/{_plan.FactoryGroups[0].Id}", Path));
        Assert.Empty(Stored[_plan.Id].FactoryGroups[0].Factories);
    }

    [Fact]
    public void NameAndDuplicatesAreSavedOnBlurAndMultiplyTheTotals()
    {
        Open(Section("reinforced-iron-plate"), Section("coal-power", 2));

        var inputs = App.FindAll(".mud-main-content input");
        inputs[0].Change("Rips");
        inputs[0].Blur();
        inputs[1].Change("3");
        inputs[1].Blur();

        Assert.Equal(("Rips", 3), (StoredFactory.Name, StoredFactory.DuplicateMultiplier));
        // One setup draws 15 MW and two generators make 150 MW. The multiplied panel shows 3 times
        // each, and its inputs are 3 × 30 plates, 3 × 60 screws, 3 × 2 × 15 coal and 3 × 2 × 45
        // water.
        Assert.StartsWith("Single Setup Power Used: 15 MW - Power Produced: 150 MW", Panel("Single Setup"));
        Assert.StartsWith("Totals multiplied 3 times Power Used: 45 MW - Power Produced: 450 MW", Panel("Totals multiplied"));
        Assert.EndsWith("Reinforced Iron Plate 15 per min Inputs Item Throughput Iron Plate 90 per min Screw 180 per min Coal 90 per min Water 270 per min", Panel("Totals multiplied"));
    }

    [Fact]
    public void HeadersSortTheRows()
    {
        // Concrete at 150% makes 22.5 a minute, two screw constructors at 50% make 40 and three
        // rod constructors make 45. Building Count sorts ascending, Recipe sorts by name, and a
        // second click reverses the order.
        Open(Section("screw", 2, 50), Section("iron-rod", 3), Section("concrete", 1, 150));

        App.FindAll(".mud-table-sort-label").First(x => x.TextContent == "Building Count").Click();
        Assert.StartsWith("Concrete Constructor 22.5/min 1 150 | Screw Constructor 40/min 2 50 | Iron Rod", Rows);
        App.FindAll(".mud-table-sort-label").First(x => x.TextContent == "Recipe").Click();
        Assert.StartsWith("Concrete Constructor 22.5/min 1 150 | Iron Rod Constructor 45/min 3 100 | Screw", Rows);
        App.FindAll(".mud-table-sort-label").First(x => x.TextContent == "Recipe").Click();
        Assert.StartsWith("Screw Constructor 40/min 2 50 | Iron Rod", Rows);
    }

    [Fact]
    public async Task QuickAddCoversAShortfallOrUsesASurplusAndSurvivesAReload()
    {
        Open(Section("reinforced-iron-plate"));

        QuickAdd("Screw", "Screw");
        // One assembler needs 60 screws and a screw constructor makes 40, so quick add picks 1.5
        // constructors and Screw leaves the Single Setup panel.
        Assert.Equal("Reinforced Iron Plate Assembler 5/min 1 100 | Screw Constructor 60/min 1.5 100", Rows);
        Assert.DoesNotContain("Screw", Panel("Single Setup"));

        PressQuickAdd("Reinforced Iron Plate");
        Assert.Equal(["Modular Frame", "Smart Plating"], App.WaitForElements(".mud-dialog-content button").Select(Text));
        Click("Modular Frame", ".mud-dialog");
        // A surplus of 5 plates a minute over 3 per frame assembler gives 1.6667 assemblers,
        // making 3.3333 frames a minute.
        Until(() => Assert.EndsWith("Modular Frame Assembler 3.3333/min 1.6667 100", Rows));
        Assert.DoesNotContain("Reinforced Iron Plate", Panel("Single Setup"));

        // A second, separate context renders the app afresh from this test's stored JSON and path.
        // Matching rows show the quick-added sections were saved; its own sample plan is never
        // used.
        await using var reloaded = new Reloaded();
        reloaded.Start(FactoryPath, StoredJson);
        reloaded.Until(() => Assert.Equal(Rows, reloaded.Rows));
    }

    [Fact]
    public void BreadcrumbsLinkEachLevel()
    {
        Open();

        var links = App.FindAll(".mud-breadcrumbs a").Select(x => (Text(x), x.GetAttribute("href")));
        var group = $"/plan/{_plan.Id}/group/{_plan.FactoryGroups[0].Id}";
        // The group and factory links carry no trailing slash.
        Assert.Equal([("Home", "/"), ("Iron Works", $"/plan/{_plan.Id}"), ("Plates", group), ("Rip Line", $"{group}/factory/{_plan.FactoryGroups[0].Factories[0].Id}")], links);
    }

    private class Reloaded : FactoryTests
    {
    }
}
