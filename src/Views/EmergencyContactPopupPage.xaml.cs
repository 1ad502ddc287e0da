/*
 * Same confirm-and-call popup as the one taking a number and name, but it reads the name and
 * number from App.Clinic. When App.Clinic is null, pressing the button does nothing and the popup
 * stays open.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    public partial class EmergencyContactPopupPage
    {     
        public EmergencyContactPopupPage()
        {
            InitializeComponent();
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // The button stays enabled only while both switches are on.
            if (switch1.IsToggled && switch2.IsToggled)
            {
                contactButton.IsEnabled = true;
            }
            else
            {
                contactButton.IsEnabled = false;
            }
        }

        private async void Button_Click(object sender, EventArgs e)
        {
            if (App.Clinic != null)
            {
                var action = await DisplayActionSheet(new TranslateExtension().Translate("EmergencyContactPopupCallNow"), new TranslateExtension().Translate("NewQuestionPageCancelButton"), null, App.Clinic.Name);

                // Both the option text and this check use App.Clinic.Name, so picking that option
                // is what triggers the call.
                if (action == App.Clinic.Name)
                {
                    Device.OpenUri(new Uri($"tel:{App.Clinic.Telephone}"));
                }

                await PopupNavigation.Instance.PopAllAsync();
            }
        }
    }
}
