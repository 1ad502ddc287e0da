/*
 * Code-behind for a XAML page whose click handler opens a feedback question page modally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentPage
    {
        public TravelPage()
        {
            // Must run first so the controls and click wiring declared in XAML exist.
            InitializeComponent();
        }

        async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage("TravelPageAppFeedback", "feedback@clinic-app.example", false));
        }
    }
}
