/*
 * An item id with its rate; Item throws when the id is not in Items.All.
 */
namespace SatisfactoryPlanner.Domain;

public record Throughput(string ItemId, double PerMinute)
{
    public Item Item => Items.All.First(x => x.Id == ItemId);
}
