/*
 * Declares one asynchronous operation that places given text on the clipboard.
 */
using Microsoft.JSInterop;

namespace SatisfactoryPlanner.Client.Services
{
  public interface IClipboardService
  {
    Task CopyToClipboard(string text);
  }
}
