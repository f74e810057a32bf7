/*
 * Top level of the model: a plan owns factory groups, which own factories, which own sections.
 * Inputs and Outputs net items across every group, so an item that one group makes and another
 * uses cancels out at plan level.
 */
namespace SatisfactoryPlanner.Domain;

public class Plan : IBreakdownable
{
    /// <summary>
    /// Each instance gets a fresh Guid, which is how Clone's new() gets a new plan id. Clone copies
    /// group and factory ids explicitly, and copies sections by RecipeId, Quantity and Power only.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public List<FactoryGroup> FactoryGroups { get; set; } = [];

    public ICollection<Throughput> Inputs => Totals.Net(FactoryGroups, 1, -1);
    public ICollection<Throughput> Outputs => Totals.Net(FactoryGroups, 1, 1);
    public double PowerUsed => FactoryGroups.Sum(x => x.PowerUsed);
    public double PowerProduced => FactoryGroups.Sum(x => x.PowerProduced);

    /// <summary>
    /// A deep copy under a new plan id; its groups and factories keep their ids.
    /// </summary>
    public Plan Clone() => new()
    {
        Name = Name,
        Description = Description,
        FactoryGroups = FactoryGroups.Select(group => new FactoryGroup
        {
            Id = group.Id,
            Name = group.Name,
            Description = group.Description,
            Factories = group.Factories.Select(factory => new Factory
            {
                Id = factory.Id,
                Name = factory.Name,
                DuplicateMultiplier = factory.DuplicateMultiplier,
                Sections = factory.Sections
                    .Select(section => new Section { RecipeId = section.RecipeId, Quantity = section.Quantity, Power = section.Power })
                    .ToList(),
            }).ToList(),
        }).ToList(),
    };
}
