/*
 * Writes text to the clipboard by calling the browser's navigator.clipboard.writeText through JS
 * interop.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace SatisfactoryPlanner.Client.Services;

public class ClipboardService : IClipboardService
{
    private readonly IJSRuntime _jsInterop;
    
    public ClipboardService(IJSRuntime jsInterop)
    {
        _jsInterop = jsInterop;
    }
    
    public async Task CopyToClipboard(string text)
    {
        // Awaiting lets any browser-side rejection reach the caller.
        await _jsInterop.InvokeVoidAsync("navigator.clipboard.writeText", text);
    }
}
