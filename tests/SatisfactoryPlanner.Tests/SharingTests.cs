/*
 * Tests plan sharing end to end: pressing Share on a stored plan either copies a share link to the
 * clipboard or, when the API stub is set to fail, shows an error label and copies nothing.
 * Following a copied link saves a separate renamed copy and navigates to it.
 */
using Bunit;
using SatisfactoryPlanner.Client.Services.Sharing;

namespace SatisfactoryPlanner.Tests;

public class SharingTests : AppTest
{
    [Fact]
    public void ShareCopiesALinkThatOpensAnIndependentCopyOfThePlan()
    {
        var plan = SamplePlan();
        Start($"/plan/{plan.Id}", plan);

        Click("Share");
        // Until retries the assertion, because the label only changes after the share request
        // completes.
        Until(() => Assert.True(Button("Copied!").HasAttribute("disabled")));
        var link = (string)JSInterop.Invocations["navigator.clipboard.writeText"].Single().Arguments[0]!;
        Assert.Equal("http://localhost:5000/?sharedPlan=share1", link);

        Go(new Uri(link).PathAndQuery);

        Until(() => Assert.Equal(2, Stored.Count));
        // The original plus the copy make two stored plans, so the copy is the only one with a
        // different Id.
        var shared = Stored.Values.Single(x => x.Id != plan.Id);
        Assert.Equal($"/plan/{shared.Id}", Path);
        Assert.Equal(("Shared: Iron Works", "Rip Line", "reinforced-iron-plate"),
            (shared.Name, shared.FactoryGroups[0].Factories[0].Name, shared.FactoryGroups[0].Factories[0].Sections[0].RecipeId));
    }

    [Fact]
    public async Task AFailedAnswerShowsOopsAndCopiesNothing()
    {
        var plan = SamplePlan();
        Api.Fail = true;
        Start($"/plan/{plan.Id}", plan);

        Click("Share");

        Until(() => Assert.True(Button("Oops!").HasAttribute("disabled")));
        Assert.Empty(JSInterop.Invocations["navigator.clipboard.writeText"]);
        // A fresh service over the same failing handler gets null for the share id.
        Assert.Null(await new PlanSharingService(new HttpClient(Api) { BaseAddress = new Uri("http://localhost:7071") }).GetSharedPlan("share1"));
    }
}
