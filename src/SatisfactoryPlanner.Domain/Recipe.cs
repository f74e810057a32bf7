/*
 * Holds the fixed recipe catalogue. Each recipe names its building and its item rates, and the
 * tests show sections multiplying those rates by building count and clock.
 */
namespace SatisfactoryPlanner.Domain;

/// <summary>
/// Inputs and outputs are per minute for one building at 100% clock.
/// </summary>
public record Recipe(string Id, string Name, Building Building, Throughput[] Inputs, Throughput[] Outputs);

public static class Recipes
{
    /// <summary>
    /// Ids must be unique and every item id must exist in Items.All, as DomainTests checks. Recipe
    /// ids match their output item except coal-power, which has no item outputs because its product
    /// is power, and extraction recipes have no inputs. Pickers keep this order: searching iron
    /// lists the matches as they appear here, and a surplus of reinforced iron plate offers Modular
    /// Frame before Smart Plating. Worked example: one reinforced iron plate assembler needs 60
    /// screws a minute, and at 40 per screw constructor that takes 1.5 constructors.
    /// </summary>
    public static readonly IReadOnlyList<Recipe> All =
    [
        new("iron-ore", "Iron Ore", Buildings.MinerMk1, [], [new("iron-ore", 60)]),
        new("copper-ore", "Copper Ore", Buildings.MinerMk1, [], [new("copper-ore", 60)]),
        new("limestone", "Limestone", Buildings.MinerMk1, [], [new("limestone", 60)]),
        new("coal", "Coal", Buildings.MinerMk1, [], [new("coal", 60)]),
        new("water", "Water", Buildings.WaterExtractor, [], [new("water", 120)]),
        new("iron-ingot", "Iron Ingot", Buildings.Smelter, [new("iron-ore", 30)], [new("iron-ingot", 30)]),
        new("copper-ingot", "Copper Ingot", Buildings.Smelter, [new("copper-ore", 30)], [new("copper-ingot", 30)]),
        new("steel-ingot", "Steel Ingot", Buildings.Foundry, [new("iron-ore", 45), new("coal", 45)], [new("steel-ingot", 45)]),
        new("iron-plate", "Iron Plate", Buildings.Constructor, [new("iron-ingot", 30)], [new("iron-plate", 20)]),
        new("iron-rod", "Iron Rod", Buildings.Constructor, [new("iron-ingot", 15)], [new("iron-rod", 15)]),
        new("screw", "Screw", Buildings.Constructor, [new("iron-rod", 10)], [new("screw", 40)]),
        new("wire", "Wire", Buildings.Constructor, [new("copper-ingot", 15)], [new("wire", 30)]),
        new("cable", "Cable", Buildings.Constructor, [new("wire", 60)], [new("cable", 30)]),
        new("concrete", "Concrete", Buildings.Constructor, [new("limestone", 45)], [new("concrete", 15)]),
        new("copper-sheet", "Copper Sheet", Buildings.Constructor, [new("copper-ingot", 20)], [new("copper-sheet", 10)]),
        new("steel-beam", "Steel Beam", Buildings.Constructor, [new("steel-ingot", 60)], [new("steel-beam", 15)]),
        new("steel-pipe", "Steel Pipe", Buildings.Constructor, [new("steel-ingot", 30)], [new("steel-pipe", 20)]),
        new("reinforced-iron-plate", "Reinforced Iron Plate", Buildings.Assembler, [new("iron-plate", 30), new("screw", 60)], [new("reinforced-iron-plate", 5)]),
        new("rotor", "Rotor", Buildings.Assembler, [new("iron-rod", 20), new("screw", 100)], [new("rotor", 4)]),
        new("modular-frame", "Modular Frame", Buildings.Assembler, [new("reinforced-iron-plate", 3), new("iron-rod", 12)], [new("modular-frame", 2)]),
        new("smart-plating", "Smart Plating", Buildings.Assembler, [new("reinforced-iron-plate", 2), new("rotor", 2)], [new("smart-plating", 2)]),
        new("encased-industrial-beam", "Encased Industrial Beam", Buildings.Assembler, [new("steel-beam", 18), new("concrete", 36)], [new("encased-industrial-beam", 6)]),
        new("coal-power", "Coal Power", Buildings.CoalGenerator, [new("coal", 15), new("water", 45)], []),
    ];
}
