/*
 * Shows a page of documents where tapping any of the five views pdf5 to pdf9 opens one fixed PDF
 * file name in a DocumentViewerPage. Each viewer is wrapped in a NavigationPage and pushed
 * modally. The feedback handler pushes a NewQuestionPage modally in the same way.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsPage : ContentPage
    {
        public DocumentsPage()
        {
            // This must run before the recognizers are added, because the XAML-generated fields
            // pdf5 to pdf9 stay null until it runs.
            InitializeComponent();

            var confirmationTap = new TapGestureRecognizer();
            // Wrapping the viewer in a NavigationPage gives the modal page its own navigation bar,
            // and every tap builds a new viewer instance.
            confirmationTap.Tapped += async (sender, e) =>
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Confirmation_letter_example.pdf")));
            pdf5.GestureRecognizers.Add(confirmationTap);

            var itineraryTap = new TapGestureRecognizer();
            itineraryTap.Tapped += async (sender, e) =>
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Contact_and_Itinerary.pdf")));
            pdf6.GestureRecognizers.Add(itineraryTap);

            var faqTap = new TapGestureRecognizer();
            faqTap.Tapped += async (sender, e) =>
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("FAQ_before_the_surgery.pdf")));
            pdf7.GestureRecognizers.Add(faqTap);

            var instructionsTap = new TapGestureRecognizer();
            instructionsTap.Tapped += async (sender, e) =>
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Preoperative_instructions.pdf")));
            pdf8.GestureRecognizers.Add(instructionsTap);

            var quotationTap = new TapGestureRecognizer();
            quotationTap.Tapped += async (sender, e) =>
                await Navigation.PushModalAsync(new NavigationPage(new DocumentViewerPage("Quotation_example.pdf")));
            pdf9.GestureRecognizers.Add(quotationTap);
        }

        /// <summary>
        /// The handler is async void to fit the event signature, so nothing awaits it and an
        /// exception from the push is not returned to any caller.
        /// </summary>
        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage("DocumentsPageAppFeedback", "feedback@jalbenex.app", false));
        }
    }
}
