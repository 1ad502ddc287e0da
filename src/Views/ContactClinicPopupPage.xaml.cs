/*
 * A popup where a switch enables the contact button, and pressing it closes every open popup and
 * then asks EmailClient to send a message to the selected clinic, signed with the patient's full
 * name.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeNex.app.Models;
using JalbeNex.app.Services;
using Rg.Plugins.Popup.Services;
using Plugin.Settings;

namespace JalbeNex.app.Views
{
    public partial class ContactClinicPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ContactClinicPopupPage()
        {
            InitializeComponent();
        }
        void Switch_Toggled(Object sender, ToggledEventArgs e)
        {
            // The button's enabled state mirrors the switch, so it can only be pressed while the
            // switch is on.
            if (this.switch1.IsToggled)
            {
                this.contactButton.IsEnabled = true;
            }
            else
            {
                this.contactButton.IsEnabled = false;
            }
        }
        async void Button_Click(Object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAllAsync(true);
            // With no clinic set, pressing the button only closes the popups.
            if (App.Clinic != null)
            {
                EmailClient emailClient = new EmailClient();

                List<string> recipients = new List<string> { App.Clinic.Email };
                // The body is two line breaks, then "Regards," and the patient's name on its own
                // line.
                await emailClient.SendEmail("Support", Environment.NewLine + Environment.NewLine + "Regards," + Environment.NewLine + App.Patient.FullName, recipients);
            }
        }
    }
}
