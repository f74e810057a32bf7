/*
 * The shape Factory, FactoryGroup and Plan share, so every level reports named item totals and
 * power the same way.
 */
namespace SatisfactoryPlanner.Domain;

public interface IInputOutputs
{
    ICollection<Throughput> Inputs { get; }
    ICollection<Throughput> Outputs { get; }
}

public interface IBreakdownable : IInputOutputs
{
    string Name { get; }
    double PowerUsed { get; }
    double PowerProduced { get; }
}
