/*
 * Renders a MudBlazor breadcrumb trail from the optional plan, group and factory parameters. The
 * item list is rebuilt on every render, so the trail follows parameter changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using SatisfactoryPlanner.Domain;

namespace SatisfactoryPlanner.Client.Shared
{
    public class Breadcrumbs : ComponentBase
    {
        [Parameter] public Plan? Plan { get; set; }

        [Parameter] public FactoryGroup? FactoryGroup { get; set; }

        [Parameter] public Factory? Factory { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers 0 and 1 are constants so the renderer can diff successive
            // trees.
            builder.OpenComponent<MudBreadcrumbs>(0);
            builder.AddAttribute(1, "Items", Items);
            builder.CloseComponent();
        }

        private List<BreadcrumbItem> Items
        {
            get
            {
                // Home is always first. Each deeper link nests its Id under its parent's path, so
                // plan 3 with group 5 gives /plan/3/group/5.
                var breadcrumbs = new List<BreadcrumbItem>{ new BreadcrumbItem("Home", "/") };
                if (Plan != null)
                {
                    breadcrumbs.Add(new BreadcrumbItem(Plan.Name, $"/plan/{Plan.Id}"));
                    if (FactoryGroup != null)
                    {
                        breadcrumbs.Add(new BreadcrumbItem(FactoryGroup.Name, $"/plan/{Plan.Id}/group/{FactoryGroup.Id}"));
                    }
                    // A factory is added only when both plan and group are set, since its link
                    // needs both Ids; a factory without a group adds no crumb.
                    if (FactoryGroup != null && Factory != null)
                    {
                        breadcrumbs.Add(new BreadcrumbItem(Factory.Name, $"/plan/{Plan.Id}/group/{FactoryGroup.Id}/factory/{Factory.Id}"));
                    }
                }

                return breadcrumbs;
            }
        }
    }
}
