/*
 * Checks the domain arithmetic directly, without rendering: section scaling, netting at factory,
 * group and plan level, deep cloning, name validation and the consistency of the item and recipe
 * catalogues.
 */
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Tests;

public class DomainTests
{
    private static Section Section(string recipeId, double quantity = 1, double power = 100) =>
        new() { RecipeId = recipeId, Quantity = quantity, Power = power };

    /// <summary>
    /// Formats rates like 30 Iron Ore, with up to four decimals and no trailing zeros, joined by
    /// commas in the order given.
    /// </summary>
    private static string Rates(IEnumerable<Throughput> throughputs) =>
        string.Join(", ", throughputs.Select(x => $"{x.PerMinute:0.####} {x.Item.Name}"));

    [Fact]
    public void SectionScalesRatesByCountAndClockAndPowerByTheClockRule()
    {
        // Two constructors at 50% take 30 ingots and make 20 plates, the same as one constructor
        // at full clock. Power does not scale that way, and 3.2 MW is what the clock rule gives.
        var plates = Section("iron-plate", 2, 50);
        Assert.Equal("30 Iron Ingot", Rates(plates.Inputs));
        Assert.Equal("20 Iron Plate", Rates(plates.Outputs));
        Assert.Equal(3.2, plates.PowerUsed, 4);

        // Generator rates and output scale linearly with count and clock: 2 × 1.5 × 75 MW = 225
        // MW, 2 × 1.5 × 15 coal = 45 and 2 × 1.5 × 45 water = 135.
        var generators = Section("coal-power", 2, 150);
        Assert.Equal(225, generators.PowerProduced, 4);
        Assert.Equal("45 Coal, 135 Water", Rates(generators.Inputs));

        // An unknown recipe id and a missing one both give no recipe, no flows and no power.
        foreach (var unknown in new[] { Section("no-such-recipe"), new Section { Quantity = 1, Power = 100 } })
        {
            Assert.Null(unknown.Recipe);
            Assert.Empty(unknown.Inputs);
            Assert.Empty(unknown.Outputs);
            Assert.Equal(0, unknown.PowerUsed);
        }
    }

    [Fact]
    public void FactoryNetsItsSectionsAndMultipliesByItsDuplicates()
    {
        // Per setup, the smelter turns 30 ore into 30 ingots, and half a constructor uses 15 of
        // them for 10 plates. That leaves 30 ore in and 15 ingots and 10 plates out, and times 3
        // gives the asserted 90, 45 and 30.
        var factory = new Factory { DuplicateMultiplier = 3, Sections = [Section("iron-ingot"), Section("iron-plate", 0.5)] };

        Assert.Equal("90 Iron Ore", Rates(factory.Inputs));
        Assert.Equal("45 Iron Ingot, 30 Iron Plate", Rates(factory.Outputs));
        Assert.Equal(18, factory.PowerUsed, 4);

        // A whole constructor uses all 30 ingots, and an item that nets to zero drops out of both
        // lists.
        factory.Sections[1].Quantity = 1;
        Assert.Equal("90 Iron Ore", Rates(factory.Inputs));
        Assert.Equal("60 Iron Plate", Rates(factory.Outputs));
        Assert.Equal(1, new Factory().DuplicateMultiplier);
    }

    [Fact]
    public void GroupAndPlanNetAcrossFactories()
    {
        var group = new FactoryGroup
        {
            Factories =
            [
                new Factory { Sections = [Section("iron-ingot"), Section("coal-power")] },
                new Factory { DuplicateMultiplier = 2, Sections = [Section("iron-rod")] },
            ],
        };
        var plan = new Plan { FactoryGroups = [group, new FactoryGroup { Factories = [new Factory { Sections = [Section("coal")] }] }] };

        // The second factory's 2 × 15 ingots use up the first factory's 30, so only rods leave the
        // group.
        Assert.Equal("30 Iron Ore, 15 Coal, 45 Water", Rates(group.Inputs));
        Assert.Equal("30 Iron Rod", Rates(group.Outputs));
        Assert.Equal(12, group.PowerUsed, 4);
        Assert.Equal(75, group.PowerProduced, 4);

        // The second group's 60 coal miner covers the 15 coal and leaves 45 coal out, and it adds
        // 5 MW to the group's 12.
        Assert.Equal("30 Iron Ore, 45 Water", Rates(plan.Inputs));
        Assert.Equal("30 Iron Rod, 45 Coal", Rates(plan.Outputs));
        Assert.Equal(17, plan.PowerUsed, 4);
    }

    [Fact]
    public void CloneIsADeepCopyUnderANewId()
    {
        var plan = new Plan { Name = "Plan", FactoryGroups = [new FactoryGroup { Name = "Group", Factories = [new Factory { Name = "Factory", Sections = [Section("screw")] }] }] };

        // Edits made to the copy at every level must leave the original unchanged.
        var copy = plan.Clone();
        copy.Name = "Copy";
        copy.FactoryGroups[0].Name = "Other";
        copy.FactoryGroups[0].Factories[0].Sections[0].Quantity = 5;
        copy.FactoryGroups[0].Factories.Add(new Factory());
        copy.FactoryGroups.Add(new FactoryGroup());

        Assert.NotEqual(plan.Id, copy.Id);
        Assert.Equal(plan.FactoryGroups[0].Id, copy.FactoryGroups[0].Id);
        Assert.Equal(("Plan", "Group", 1), (plan.Name, plan.FactoryGroups[0].Name, plan.FactoryGroups.Count));
        Assert.Single(plan.FactoryGroups[0].Factories);
        Assert.Equal(1, plan.FactoryGroups[0].Factories[0].Sections[0].Quantity);
    }

    [Fact]
    public async Task ValidatorsRefuseABlankNameAndAcceptAName()
    {
        Assert.NotEmpty(await new PlanValidator().ValidateValue(new Plan { Name = " " }, "Name"));
        Assert.NotEmpty(await new FactoryGroupValidator().ValidateValue(new FactoryGroup(), "Name"));
        Assert.NotEmpty(await new FactoryValidator().ValidateValue(new Factory(), "Name"));
        Assert.Empty(await new FactoryValidator().ValidateValue(new Factory { Name = "Main" }, "Name"));
    }

    [Fact]
    public void EveryRecipeUsesKnownItemsAndIdsAreUnique()
    {
        Assert.All(Recipes.All.SelectMany(x => x.Inputs.Concat(x.Outputs)), x => Assert.Contains(x.Item, Items.All));
        Assert.Equal(Recipes.All.Count, Recipes.All.Select(x => x.Id).Distinct().Count());
        Assert.Equal(Items.All.Count, Items.All.Select(x => x.Id).Distinct().Count());
    }
}
