/*
 * Code-behind for a tabbed page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreSurgeryMainPage : TabbedPage
    {
        public PreSurgeryMainPage()
        {
            // Builds the page from its XAML.
            InitializeComponent();
        }
    }
}
