/*
 * Tests the group level: adding groups and factories through dialogs that refuse empty names, and
 * the group page's name saving, factory list, summary switch and confirmed deletion.
 */
using Bunit;

namespace SatisfactoryPlanner.Tests;

public class GroupTests : AppTest
{
    [Fact]
    public void AddNewGroupRefusesABlankNameThenAddsSavesAndOpensTheGroup()
    {
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}", plan);
        Click("Add New Group");
        // Clicking while the name is still empty must keep the dialog open with a validation
        // message.
        Click("Add Group");

        Until(() => Assert.Contains("must not be empty", App.Find(".mud-dialog").TextContent));
        App.Find(".mud-dialog input").Change("Wiring");
        Click("Add Group");

        // The new group is appended after the sample's, and the app then opens it at a path with a
        // trailing slash.
        Until(() => Assert.Equal(2, Stored[plan.Id].FactoryGroups.Count));
        var group = Stored[plan.Id].FactoryGroups[1];
        Assert.Equal(("Wiring", $"/plan/{plan.Id}/group/{group.Id}/"), (group.Name, Path));
        Until(() => Assert.Contains("Wiring", Menu));
    }

    [Fact]
    public void AddNewFactoryRefusesABlankNameThenAddsSavesAndOpensTheFactory()
    {
        var plan = SamplePlan();
        var group = plan.FactoryGroups[0];
        Start($"/plan/{plan.Id}/group/{group.Id}/", plan);
        Click("Add New Factory");
        Click("Add Factory");

        Until(() => Assert.Contains("must not be empty", App.Find(".mud-dialog").TextContent));
        App.Find(".mud-dialog input").Change("Screws");
        Click("Add Factory");

        Until(() => Assert.Equal(2, Stored[plan.Id].FactoryGroups[0].Factories.Count));
        var factory = Stored[plan.Id].FactoryGroups[0].Factories[1];
        // A new factory starts with DuplicateMultiplier 1.
        Assert.Equal(("Screws", 1), (factory.Name, factory.DuplicateMultiplier));
        Until(() => Assert.Equal($"/plan/{plan.Id}/group/{group.Id}/factory/{factory.Id}/", Path));
        Until(() => Assert.Contains("Recipe Selections", Main));
    }

    [Fact]
    public void GroupPageSavesOnBlurShowsItsFactoriesOrItsSummaryAndDeletesAfterAsking()
    {
        var plan = SamplePlan();
        var group = plan.FactoryGroups[0];
        Start($"/plan/{plan.Id}/group/{group.Id}/", plan);

        // The name saves on blur, with no save button.
        var name = App.WaitForElement(".mud-main-content input");
        name.Change("Plating");
        name.Blur();
        Assert.Equal("Plating", Stored[plan.Id].FactoryGroups[0].Name);
        Assert.Contains("Rip Line", Main);
        Assert.Equal($"/plan/{plan.Id}/group/{group.Id}/factory/{group.Factories[0].Id}", App.Find(".mud-main-content a.mud-button").GetAttribute("href"));

        // The switch swaps the factory list for the group summary, which shows the sample
        // assembler's 15 MW.
        App.Find(".mud-switch input").Change(true);
        Until(() => Assert.DoesNotContain("Rip Line", Main));
        Assert.Contains("Power Used: 15 MW", Main);

        App.Find(".mud-toolbar .mud-fab").Click();
        Click("Yeet It!", ".mud-dialog");
        // After deletion the app returns to the plan page, with a trailing slash.
        Until(() => Assert.Equal($"/plan/{plan.Id}/", Path));
        Assert.Empty(Stored[plan.Id].FactoryGroups);
    }
}
