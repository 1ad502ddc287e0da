/*
 * Modal page where a patient writes a question that is sent by email through the timeline entry
 * manager. The constructor sets the subject, the recipient and whether the camera icon shows. On
 * submit, patient and device details are attached, and the page closes only after the server
 * accepts the question.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewQuestionPage : ContentPage
    {
        /// <summary>
        /// Serves as both the page title and the subject of the submitted question.
        /// </summary>
        public string EmailSubject { get; set; }
        public string EmailTo { get; set; }


        public NewQuestionPage(string emailSubject, string emailTo, bool hasCameraIcon)
        {
            InitializeComponent();

            EmailSubject = emailSubject;
            EmailTo = emailTo;
            
            // For this one tenant, the recipient passed in by the caller is always replaced with a
            // fixed address.
            if (App.Tenant.TenantName == "democlinic-jalbenexapp")
            {
                EmailTo = "info@democlinic.example";
            }

            pageTitleLbl.Text = EmailSubject;
            cameraIcon.IsVisible = hasCameraIcon;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focusing the editor when the page appears lets the patient start typing at once.
            questionEditor.Focus();
        }

        async void Submit_Clicked(object sender, EventArgs e)
        {
            // Joins the patient's name and email with the device maker, model, platform and OS
            // version into one string sent along with the question.
            string strDeviceInfo = "Patient: " + App.Patient.FullName + ", Email: " + App.Patient.Email + ", Manufacturer:+" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Manufacturer +
                ", Model:+" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Model + ", Platform:+" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString() +
                ", Version:+" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Version;

            // When the server doesn't take the question, the page stays open with the text, so it
            // can be sent again.
            if (!await App.TimelineEntryManager.SubmitNewQuestion(App.Patient.Id, questionEditor.Text, EmailSubject, EmailTo, strDeviceInfo))
            {
                await DisplayAlert("Error", "Your question could not be submitted.", "OK");
                return;
            }
            await DisplayAlert("Success", "Your question was submitted.", "OK");
            // PopModalAsync assumes the page was pushed modally. Cancel closes it the same way
            // without sending.
            await Navigation.PopModalAsync();
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
