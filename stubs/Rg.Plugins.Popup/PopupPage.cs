// Stand-in for Rg.Plugins.Popup's PopupPage: a page that PopupNavigation shows on top of the
// app's pages instead of pushing it on a navigation stack.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
