/*
 * Parameters for a Razor component that shows an IInputOutputs item, with input and output button
 * callbacks that each pass a Throughput.
 */
using Microsoft.AspNetCore.Components;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Shared;

public partial class InputOutputs : ComponentBase
{
    [Parameter] public bool InputsFirst { get; set; }

    [Parameter] public IInputOutputs Item { get; set; } = default!;
    [Parameter] public EventCallback<Throughput> OutputButtonPressed { get; set; }

    [Parameter] public EventCallback<Throughput> InputButtonPressed { get; set; }
}
