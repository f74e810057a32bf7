namespace SatisfactoryPlanner.Domain;

internal static class Totals
{
    /// <summary>
    /// Nets each item over the parts, outputs less inputs, times the multiplier. A sign of 1 keeps
    /// the surpluses, -1 the shortfalls as positive rates; an item that is zero at four decimals is
    /// kept by neither.
    /// </summary>
    public static ICollection<Throughput> Net(IEnumerable<IInputOutputs> parts, double multiplier, int sign) =>
        parts.SelectMany(part => part.Outputs.Concat(part.Inputs.Select(x => x with { PerMinute = -x.PerMinute })))
            .GroupBy(x => x.ItemId)
            .Select(item => new Throughput(item.Key, sign * item.Sum(x => x.PerMinute) * multiplier))
            .Where(x => Math.Round(x.PerMinute, 4) > 0)
            .ToList();
}
