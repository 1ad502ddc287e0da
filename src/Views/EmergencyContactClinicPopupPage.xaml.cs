/*
 * Popup for calling a clinic whose phone number and name are given to the constructor. Its call
 * button becomes usable only once both switches are on. Pressing it asks for confirmation in an
 * action sheet, may start a call, and then closes every open popup.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    public partial class EmergencyContactClinicPopupPage
    {
        string _telephone;
        string _name;       
        public EmergencyContactClinicPopupPage(string telephone, string name)
        {
            InitializeComponent();

            _telephone = telephone;
            _name = name;

        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Turning either switch off disables the button again.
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
            var action = await DisplayActionSheet(new TranslateExtension().Translate("EmergencyContactPopupCallNow"), new TranslateExtension().Translate("NewQuestionPageCancelButton"), null, _name);

            // The sheet returns the chosen button's text, so a match means the clinic-name option
            // was picked; cancelling or dismissing skips the call.
            if (action == _name)
            {
                Device.OpenUri(new Uri($"tel:{_telephone}"));
            }

            // Runs whatever was chosen, so cancelling also closes every popup.
            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
