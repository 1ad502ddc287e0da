/*
 * Code-behind for a popup page whose layout is defined in XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    public partial class SurgeryHistoryPopupPage : PopupPage
    {
        public SurgeryHistoryPopupPage()
        {
            // Builds the XAML-declared content before any named elements are used.
            InitializeComponent();
        }
    }
}
