/*
 * Profile screen that opens fixed PDF documents in a modal viewer when two tappable views are
 * tapped, and opens a feedback form modally. The tap handlers are attached in the constructor
 * after InitializeComponent, which creates the consultation and surgery2 elements they attach to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();

            var consultationTap = new TapGestureRecognizer();
            consultationTap.Tapped += async (sender, e) =>
            {
                // Wrapping the viewer in a NavigationPage gives the modal its own navigation
                // stack.
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Quotation_-_Mr._Sample.pdf")));
            };
            consultation.GestureRecognizers.Add(consultationTap);

            var surgery2Tap = new TapGestureRecognizer();
            surgery2Tap.Tapped += async (sender, e) =>
            {
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Jordan_Sample_-_OR-Report_29.10.2014.pdf")));
            };
            surgery2.GestureRecognizers.Add(surgery2Tap);
        }

        /// <summary>
        /// Matches the event-handler signature, so it has to be async void.
        /// </summary>
        async void SendFeedback_Click(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage("ProfilePageAppFeedback", "feedback@clinic.example", false));
        }
    }
}
