using Bunit;

namespace SatisfactoryPlanner.Tests;

public class PlanTests : AppTest
{
    [Fact]
    public void HomeShowsACardPerSavedPlan()
    {
        var plan = SamplePlan();
        Start("/", plan);

        Until(() => Assert.Contains("Iron Works", Main));
        Assert.Contains("Power Used: 15 MW", Main);
        Assert.Contains("Screw", Main);
        Assert.Equal($"/plan/{plan.Id}", App.Find(".mud-main-content a.mud-button").GetAttribute("href"));
    }

    [Fact]
    public void AddNewPlanRefusesABlankNameThenAddsSavesAndOpensThePlan()
    {
        Start("/");
        Click("Add New Plan");
        Click("Add Plan");

        Until(() => Assert.Contains("must not be empty", App.Find(".mud-dialog").TextContent));
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);

        App.Find(".mud-dialog input").Change("Copper");
        Click("Add Plan");

        Until(() => Assert.Empty(App.FindAll(".mud-dialog")));
        var saved = Assert.Single(Stored.Values);
        Assert.Equal(("Copper", $"/plan/{saved.Id}/"), (saved.Name, Path));
        Until(() => Assert.Contains("Copper", Menu));
    }
}
