/*
 * Models one factory as recipe sections built DuplicateMultiplier times. Item totals come from
 * Totals.Net, with -1 for inputs and 1 for outputs, and power sums the sections and then
 * multiplies.
 */
namespace SatisfactoryPlanner.Domain;

public class Factory : IBreakdownable
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = string.Empty;
    public int DuplicateMultiplier { get; set; } = 1;
    public List<Section> Sections { get; set; } = [];

    public ICollection<Throughput> Inputs => Totals.Net(Sections, DuplicateMultiplier, -1);
    public ICollection<Throughput> Outputs => Totals.Net(Sections, DuplicateMultiplier, 1);
    public double PowerUsed => Sections.Sum(x => x.PowerUsed) * DuplicateMultiplier;
    public double PowerProduced => Sections.Sum(x => x.PowerProduced) * DuplicateMultiplier;
}
