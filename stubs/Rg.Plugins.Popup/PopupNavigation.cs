// Stand-in for Rg.Plugins.Popup's PopupNavigation: a stack of popups over the app's pages,
// which the phone stand-in shows on top of everything else.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count > 0)
                popupStack.RemoveAt(popupStack.Count - 1);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            popupStack.Clear();
            return Task.CompletedTask;
        }
    }
}
