/*
 * Tests the home, plan, plan-groups, not-found and items pages: plan cards, adding a plan,
 * renaming on blur, copying and confirmed deletion. One test swaps the JS runtime for LateStorage
 * to check that edits still save when the stored plans arrive after the first render.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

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
        // Screw appears because the sample assembler's screws are an input of the plan.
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
        // Nothing is written to storage while the name is invalid.
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);

        App.Find(".mud-dialog input").Change("Copper");
        Click("Add Plan");

        Until(() => Assert.Empty(App.FindAll(".mud-dialog")));
        var saved = Assert.Single(Stored.Values);
        Assert.Equal(("Copper", $"/plan/{saved.Id}/"), (saved.Name, Path));
        Until(() => Assert.Contains("Copper", Menu));
    }

    [Fact]
    public void PlanOverviewSavesOnBlurAndCopiesThePlan()
    {
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}", plan);

        var name = App.WaitForElement(".mud-main-content input");
        name.Change("Iron Works II");
        name.Blur();
        Assert.Equal("Iron Works II", Stored[plan.Id].Name);
        Assert.Equal($"/plan/{plan.Id}/group/{plan.FactoryGroups[0].Id}", App.Find(".mud-main-content a.mud-button").GetAttribute("href"));

        // The first toolbar button copies the plan. The copy has Copy appended to its name, opens
        // at its own id and keeps the factories.
        App.FindAll(".mud-toolbar .mud-fab")[0].Click();

        var copy = Assert.Single(Stored.Values, x => x.Id != plan.Id);
        Assert.Equal(("Iron Works II Copy", $"/plan/{copy.Id}"), (copy.Name, Path));
        Assert.Equal("Rip Line", copy.FactoryGroups[0].Factories[0].Name);
    }

    [Fact]
    public void EditsOnThePageFirstOpenedAreSavedWhenStorageAnswersLate()
    {
        var storage = new LateStorage(JSInterop.JSRuntime);
        // Registered after the constructor's services, this runtime wraps bUnit's and is the one
        // the app receives.
        Services.AddSingleton<IJSRuntime>(storage);
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}", plan);
        // Answers only after Start has rendered, so the page is first shown before its plans
        // arrive.
        Task.Run(storage.Answer).Wait();

        var name = App.WaitForElement(".mud-main-content input");
        name.Change("Iron Works II");
        name.Blur();
        Until(() => Assert.Equal("Iron Works II", Stored[plan.Id].Name));
    }

    [Fact]
    public void DeletingAPlanAsksFirstAndACancelChangesNothing()
    {
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}", plan);

        // The second toolbar button deletes; cancelling must write nothing and stay on the plan.
        App.WaitForElements(".mud-toolbar .mud-fab")[1].Click();
        Click("Cancel", ".mud-dialog");
        Until(() => Assert.Empty(App.FindAll(".mud-dialog")));
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);
        Assert.Equal($"/plan/{plan.Id}", Path);

        App.FindAll(".mud-toolbar .mud-fab")[1].Click();
        Click("Yeet It!", ".mud-dialog");
        Until(() => Assert.Equal("/", Path));
        Assert.Empty(Stored);
    }

    [Fact]
    public void PlanGroupBreakdownShowsEachGroupAndCopiesAndDeletes()
    {
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}/groups", plan);

        Until(() => Assert.Contains("Required Inputs", Main));
        Assert.Equal($"/plan/{plan.Id}/group/{plan.FactoryGroups[0].Id}", App.Find(".mud-main-content a.mud-button").GetAttribute("href"));

        App.FindAll(".mud-toolbar .mud-fab")[0].Click();
        var copy = Assert.Single(Stored.Values, x => x.Id != plan.Id);
        Assert.Equal(("Iron Works Copy", $"/plan/{copy.Id}"), (copy.Name, Path));

        // Uses Go rather than Start because App is already rendered; deleting the original leaves
        // only the copy.
        Go($"/plan/{plan.Id}/groups");
        App.WaitForElements(".mud-toolbar .mud-fab")[1].Click();
        Click("Yeet It!", ".mud-dialog");
        Until(() => Assert.Equal("/", Path));
        Assert.Equal([copy.Id], Stored.Keys);
    }

    [Theory]
    [InlineData("/plan/unknown", "Plan Not Found")]
    [InlineData("/plan/unknown/groups", "Plan Not Found")]
    [InlineData("/plan/unknown/group/unknown/", "Group Not Found")]
    [InlineData("/plan/unknown/group/unknown/factory/unknown/", "Factory Not Found")]
    public void UnknownIdsShowNotFound(string path, string message)
    {
        // The sample plan is stored, but none of the unknown ids match it.
        Start(path, SamplePlan());

        Until(() => Assert.Equal(message, Main.Trim()));
    }

    [Fact]
    public void ItemsPageListsEveryItem()
    {
        Start("/items");

        // Rows follow Items.All order, and the icon source ends with the Image64 file name.
        Until(() => Assert.Equal(Domain.Items.All.Select(x => x.Name), App.FindAll(".mud-main-content tbody tr").Select(x => x.TextContent.Trim())));
        Assert.EndsWith("iron-ore_64.png", App.Find(".mud-main-content tbody img").GetAttribute("src"));
    }

    /// <summary>
    /// Holds every read of local storage until Answer is called. Answered from a thread with no
    /// synchronization context, the held reads finish one at a time, as in the browser, rather than
    /// all at once on the thread pool.
    /// </summary>
    private class LateStorage(IJSRuntime js) : IJSRuntime
    {
        private readonly TaskCompletionSource _answered = new();

        /// <summary>
        /// SetResult throws if called twice, so each instance releases its reads once.
        /// </summary>
        public void Answer() => _answered.SetResult();

        public ValueTask<T> InvokeAsync<T>(string identifier, object?[]? args) => InvokeAsync<T>(identifier, CancellationToken.None, args);

        public async ValueTask<T> InvokeAsync<T>(string identifier, CancellationToken token, object?[]? args)
        {
            // Only reads are held; writes and other calls go straight to the wrapped runtime.
            if (identifier == "localStorage.getItem")
            {
                await _answered.Task.ConfigureAwait(false);
            }

            return await js.InvokeAsync<T>(identifier, token, args);
        }
    }
}
