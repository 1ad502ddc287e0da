using System.Linq;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPopupPage : PopupPage
    {
        /// <summary>
        /// Shows the youtube.com link that the description holds among its other words.
        /// </summary>
        public VideoPopupPage(string description)
        {
            InitializeComponent();

            videoView.Source = description.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).First(word => word.Contains("youtube.com"));
        }
    }
}
