/*
 * A Xamarin.Forms page that loads its XAML layout and, from a click handler, opens a question page
 * modally for sending feedback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccommodationPage : ContentPage
    {
        public AccommodationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The question page is pushed modally, so it covers this page until it is dismissed.
        /// </summary>
        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage("AccommodationPageAppFeedback", "feedback@mobile-feedback.example", hasCameraIcon: false));
        }
    }
}
