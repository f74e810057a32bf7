/*
 * Returns a new medium-width, full-width, Escape-closable dialog options object on each access, so
 * callers can change it freely.
 */
using MudBlazor;

namespace SatisfactoryPlanner.Client
{
    public static class DialogHelper
    {
        public static DialogOptions StandardOptions => new DialogOptions()
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
            CloseOnEscapeKey = true,
        };
    }
}
