/*
 * Lists the items that recipes and throughputs can name; Throughput.Item looks its item up here by
 * id.
 */
namespace SatisfactoryPlanner.Domain;

/// <summary>
/// An item of the game; Image64 is the file name of its 64px icon.
/// </summary>
public record Item(string Id, string Name)
{
    /// <summary>
    /// Built from the id alone: iron-ore gives iron-ore_64.png.
    /// </summary>
    public string Image64 => $"{Id}_64.png";
}

public static class Items
{
    /// <summary>
    /// Ids must stay unique and must cover every item id used in Recipes.All, as DomainTests
    /// checks. Throughput.Item takes the first match and throws when there is none. The items page
    /// lists them in this order.
    /// </summary>
    public static readonly IReadOnlyList<Item> All =
    [
        new("iron-ore", "Iron Ore"),
        new("copper-ore", "Copper Ore"),
        new("limestone", "Limestone"),
        new("coal", "Coal"),
        new("water", "Water"),
        new("iron-ingot", "Iron Ingot"),
        new("copper-ingot", "Copper Ingot"),
        new("steel-ingot", "Steel Ingot"),
        new("iron-plate", "Iron Plate"),
        new("iron-rod", "Iron Rod"),
        new("screw", "Screw"),
        new("wire", "Wire"),
        new("cable", "Cable"),
        new("concrete", "Concrete"),
        new("copper-sheet", "Copper Sheet"),
        new("steel-beam", "Steel Beam"),
        new("steel-pipe", "Steel Pipe"),
        new("reinforced-iron-plate", "Reinforced Iron Plate"),
        new("rotor", "Rotor"),
        new("modular-frame", "Modular Frame"),
        new("smart-plating", "Smart Plating"),
        new("encased-industrial-beam", "Encased Industrial Beam"),
    ];
}
