/*
 * Sums a group's factories. Totals.Net gets multiplier 1 because each factory already scales its
 * own totals by DuplicateMultiplier, and power adds the factories' already-multiplied figures.
 */
namespace SatisfactoryPlanner.Domain;

public class FactoryGroup : IBreakdownable
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public List<Factory> Factories { get; set; } = [];

    public ICollection<Throughput> Inputs => Totals.Net(Factories, 1, -1);
    public ICollection<Throughput> Outputs => Totals.Net(Factories, 1, 1);
    public double PowerUsed => Factories.Sum(x => x.PowerUsed);
    public double PowerProduced => Factories.Sum(x => x.PowerProduced);
}
