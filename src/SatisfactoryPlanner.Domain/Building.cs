namespace SatisfactoryPlanner.Domain;

/// <summary>
/// A building and the power in MW that one of them uses or produces at 100% clock.
/// </summary>
public record Building(string Name, double PowerUsed, double PowerProduced = 0);

public static class Buildings
{
    public static readonly Building MinerMk1 = new("Miner Mk.1", 5);
    public static readonly Building WaterExtractor = new("Water Extractor", 20);
    public static readonly Building Smelter = new("Smelter", 4);
    public static readonly Building Foundry = new("Foundry", 16);
    public static readonly Building Constructor = new("Constructor", 4);
    public static readonly Building Assembler = new("Assembler", 15);
    public static readonly Building CoalGenerator = new("Coal Generator", 0, 75);
}
