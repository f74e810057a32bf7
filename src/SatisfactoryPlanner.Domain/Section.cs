namespace SatisfactoryPlanner.Domain;

/// <summary>
/// A recipe run in Quantity buildings at a clock of Power percent.
/// </summary>
public class Section : IInputOutputs
{
    public string? RecipeId { get; set; }
    public Recipe? Recipe => Recipes.All.FirstOrDefault(x => x.Id == RecipeId);
    public double Quantity { get; set; }
    public double Power { get; set; }

    public ICollection<Throughput> Inputs => Scaled(Recipe?.Inputs);
    public ICollection<Throughput> Outputs => Scaled(Recipe?.Outputs);

    /// <summary>
    /// Power use grows faster than the clock: (clock / 100) to the power 1.321928.
    /// </summary>
    public double PowerUsed => (Recipe?.Building.PowerUsed ?? 0) * Quantity * Math.Pow(Power / 100, 1.321928);
    public double PowerProduced => (Recipe?.Building.PowerProduced ?? 0) * Quantity * Power / 100;

    private List<Throughput> Scaled(Throughput[]? rates) =>
        rates?.Select(x => x with { PerMinute = x.PerMinute * Quantity * Power / 100 }).ToList() ?? [];
}
