/*
 * Code-behind whose click handlers each create a new page and navigate to it. Location, travel,
 * accommodation and documents are pushed onto the navigation stack, while chat and feedback open
 * as modal pages. Every tap builds a fresh page instance rather than reusing an earlier one.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicPage : ContentPage
    {
        public ClinicPage()
        {
            InitializeComponent();
        }

        async void Location_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LocationPage());
        }

        async void Travel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TravelPage());
        }

        async void Accommodation_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AccommodationPage());
        }

        async void Documents_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DocumentsPage());
        }

        /// <summary>
        /// Modal, because the chat page's back button pops a modal page.
        /// </summary>
        async void Chat_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new ChatPage());
        }

        async void SendFeedback_Click(object sender, EventArgs e)
        {
            // The feedback page is given a title translated from a resource key, a fixed recipient
            // address and false as its third argument.
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@recovery-guide.example", false));
        }
    }
}
