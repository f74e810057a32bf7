/*
 * Parameters for a Razor component that shows an IBreakdownable item, optionally linked through
 * Href.
 */
using Microsoft.AspNetCore.Components;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Shared;

public partial class BreakdownItem : ComponentBase
{
    [Parameter] public IBreakdownable Item { get; set; } = default!;
    
    [Parameter] public string? Href { get; set; }

    [Parameter] public bool SplitInputOutput { get; set; }
    
    /// <summary>
    /// Six is half of the full span of 12, used when SplitInputOutput is true.
    /// </summary>
    private int GridSplit => SplitInputOutput switch
    {
        true => 6,
        false => 12
    };
}
