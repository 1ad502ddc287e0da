/*
 * Handles the login screen: picking a display language, signing a user in, caching their data and
 * tagging the device's push registration. The static LanguageId and Language survive page
 * rebuilds, so each new LoginPage starts with the last choice. Login_Clicked looks up the tenant,
 * logs in, and fetches each data set one after another into Application.Current.Properties as
 * JSON. It then starts RegisterNotificationHub without awaiting it and opens one of two main
 * pages. RegisterNotificationHub reads device registration keys from the same properties and adds
 * the patient's tags to that registration on the hub.
 */
using JalbeNex.app.Models;
using JalbeNex.app.Views;
using Microsoft.Azure.NotificationHubs;
using Microsoft.Azure.NotificationHubs.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Starts empty to match ciArray[0], which pairs with the default LanguageId of 1.
        /// </summary>
        private static string language = "";
        private static int languageId = 1;

        public static string Language
        {
            get { return language; }
            set { language = value; }
        }

        public static int LanguageId
        {
            get { return languageId; }
            set { languageId = value; }
        }

        /// <summary>
        /// Parallel to ciArray: the same index gives a language id and its culture name, e.g. index
        /// 5 gives id 7 and "it-IT". The picker's items are expected in this order.
        /// </summary>
        private static int[] languageIdArray = { 1, 2, 3, 4, 5, 7 };

        private static string[] ciArray = { "", "nl-NL", "fr-FR", "de-DE", "es-ES", "it-IT" };

        public LoginPage()
        {
            InitializeComponent();
            // LanguageId must be one of languageIdArray's ids; otherwise IndexOf returns -1 and
            // the Items lookup fails.
            languagePicker.Title = languagePicker.Items[LanguageIdToPickerIndex(LanguageId)];

            // Guarded so that rebuilding the page after a language change doesn't add the key
            // twice.
            if (!Application.Current.Properties.ContainsKey("Language"))
            {
                Application.Current.Properties.Add("Language", Language);
            }
        }

        /// <summary>
        /// Gets the device token saved in properties
        /// If the token isnt registered, update registration
        /// patient email is added to tags of IDs
        /// Only needs to be done once after login
        /// </summary>
        private async void RegisterNotificationHub()
        {
            // The flag is stored only by the tag path below, and once true every later call
            // returns at once.
            bool notifsRegistered = false;
            if (Application.Current.Properties.ContainsKey("NotificationsRegistered"))
            {
                notifsRegistered = Convert.ToBoolean(Application.Current.Properties["NotificationsRegistered"]);
            }
            if (notifsRegistered)
            {
                return;
            }

            NotificationHubClient hub;
            if (Application.Current.Properties.ContainsKey("NotifRegTag"))
            {
                // Tag path: finds the registration by its stored tag and adds the patient's e-mail
                // as a tag.
                hub = NotificationHubClient
                        .CreateClientFromConnectionString("Endpoint=sb://notifhub.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=<your-shared-access-key>", "<your-notification-hub>");

                string tag = Application.Current.Properties["NotifRegTag"] as string;
                // No registration has the tag once it has expired or was deleted on the hub.
                RegistrationDescription registration = (await hub.GetRegistrationsByTagAsync(tag, 1)).FirstOrDefault();
                if (registration != null)
                {
                    registration.Tags.Add(App.Patient.Email);
                    await hub.UpdateRegistrationAsync(registration);
                    // The tag key is removed and the done flag stored only when a registration was
                    // found, so a missed lookup is tried again on the next login.
                    Application.Current.Properties.Remove("NotifRegTag");
                    Application.Current.Properties.Add("NotificationsRegistered", true);
                }
            }

            if (Application.Current.Properties.ContainsKey("NotifRegId"))
            {
                // Id path: fetches the registration directly by id and adds both the patient's
                // e-mail and the tenant name as tags.
                hub = NotificationHubClient
                        .CreateClientFromConnectionString("Endpoint=sb://notifhub.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=<your-shared-access-key>", "<your-notification-hub>");

                string id = Application.Current.Properties["NotifRegId"] as string;
                try
                {
                    RegistrationDescription registration = await hub.GetRegistrationAsync<RegistrationDescription>(id);
                    registration.Tags.Add(App.Patient.Email);
                    registration.Tags.Add(App.Tenant.TenantName);
                    await hub.UpdateRegistrationAsync(registration);
                    // The id is dropped after a successful update so the same registration isn't
                    // tagged again. This path never sets NotificationsRegistered.
                    Application.Current.Properties.Remove("NotifRegId");
                }
                catch (MessagingEntityNotFoundException)
                {
                    // The registration has expired or was deleted on the hub; there is nothing to tag.
                }
            }
        }

        /// <summary>
        /// Peform API calls one after another and fetch all necessary data into memory 
        /// and serialize it into current properties dictionary
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Login_Clicked(object sender, EventArgs e)
        {   
            // Stays running on success until navigation replaces the page; it is reset only on
            // failure.
            activityIndicator.IsRunning = true;
            loginBtn.IsEnabled = false;
            
            Tenant tenant = await App.TimelineEntryManager.GetTenantNameAsync(username.Text);
            // Each attempt stores its own lookup, so one made offline or with another e-mail doesn't
            // hold on to a wrong tenant.
            if (tenant != null)
            {
                Application.Current.Properties["Tenant"] = JsonConvert.SerializeObject(tenant);
            }

            // Called after the tenant is stored, so it works with this attempt's lookup.
            App.GetTenantDataFromStorage();
            // A null patient means the login failed and goes to the error branch.
            Patient patient = await App.TimelineEntryManager.DoLogin(username.Text, password.Text);

            //Login is successful
            if (patient != null)
            {
                Application.Current.Properties.Add("Patient", JsonConvert.SerializeObject(patient));
                // Set before the fetches and hub registration, which use App.Patient and its Id.
                App.Patient = patient;

                //do fetches one at a time

                List<TimelineEntry> timelineEntries = await App.TimelineEntryManager.GetTimelineEntriesAsync(LoginPage.LanguageId);
                Application.Current.Properties.Add("TimelineEntries", JsonConvert.SerializeObject(timelineEntries));

                List<TimelineEntry> preSurgeryTimelineEntries = await App.TimelineEntryManager.GetPreSurgeryTimelineEntriesAsync(LoginPage.LanguageId);
                Application.Current.Properties.Add("PreSurgeryTimelineEntries", JsonConvert.SerializeObject(preSurgeryTimelineEntries));

                List<Faq> faqs = await App.TimelineEntryManager.GetFaqsAsync(LoginPage.LanguageId);
                Application.Current.Properties.Add("Faqs", JsonConvert.SerializeObject(faqs));

                List<Faq> preSurgeryFaqs = await App.TimelineEntryManager.GetPreSurgeryFaqsAsync(LoginPage.LanguageId);
                Application.Current.Properties.Add("PreSurgeryFaqs", JsonConvert.SerializeObject(preSurgeryFaqs));

                List<RestrictedActivity> restrictedActivities = await App.TimelineEntryManager.GetRestrictedActivitiesAsync(LoginPage.LanguageId);
                Application.Current.Properties.Add("RestrictedActivities", JsonConvert.SerializeObject(restrictedActivities));

                List<PostOperativeText> postOperativeTexts = await App.TimelineEntryManager.GetPostOperativeTextsAsync();
                Application.Current.Properties.Add("PostOperativeTexts", JsonConvert.SerializeObject(postOperativeTexts));

                List<CompletedEntry> completedEntries = await App.TimelineEntryManager.GetCompletedEntriesAsync(patient.Id);
                Application.Current.Properties.Add("CompletedEntries", JsonConvert.SerializeObject(completedEntries));

                // No fetch is made here; an empty list is stored so the key exists and holds "[]".
                List<CompletedEntry> preSurgeryCompletedEntries = new List<CompletedEntry>();
                Application.Current.Properties.Add("PreSurgeryCompletedEntries", JsonConvert.SerializeObject(preSurgeryCompletedEntries));

                Clinic clinic = await App.TimelineEntryManager.GetClinicAsync();
                Application.Current.Properties.Add("Clinic", JsonConvert.SerializeObject(clinic));

                Application.Current.Properties.Add("IsRegistered", true);
                App.IsRegistered = true;

                // Not awaited, so the page navigates while the hub update may still be running.
                RegisterNotificationHub();

                // The branch follows App.GetDays(): zero or more opens MainPage, and a negative
                // value, e.g. -3, opens PreSurgeryMainPage.
                if (App.GetDays() >= 0)
                {
                    await Navigation.PushModalAsync(new MainPage());
                }
                else
                {
                    await Navigation.PushModalAsync(new PreSurgeryMainPage());
                }
            }
            else
            {
                activityIndicator.IsRunning = false;
                loginBtn.IsEnabled = true;
                // The button and indicator are reset before the alert so the user can try again at
                // once.
                await DisplayAlert("Error", "Invalid username or password.", "OK");
            }
        }

        /// <summary>
        /// Shows the user the lega disclaimer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDisclaimerLabelTapped(object sender, EventArgs args)
        {
            DisplayAlert("Disclaimer", Constants.Disclaimer, "OK");
        }

        /// <summary>
        /// Index 5 maps to id 7. A negative index would go out of range, which is why the handler
        /// checks for -1.
        /// </summary>
        private int PickerIndexToLanguageId(int selectedIndex)
        {
            return languageIdArray[selectedIndex];
        }

        private int LanguageIdToPickerIndex(int languageId)
        {
            // Inverse of PickerIndexToLanguageId: id 7 gives 5, and an id not in the array gives
            // -1.
            return Array.IndexOf(languageIdArray, languageId);
        }

        public static string PickerIndexToCultureInfo(int selectedIndex)
        {
            return ciArray[selectedIndex];
        }

        private void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected; the stored language is then left as it
            // was.
            if (selectedIndex != -1)
            {
                LanguageId = PickerIndexToLanguageId(selectedIndex);
                Language = PickerIndexToCultureInfo(selectedIndex);
            }

            // The title shows the current language, because the picker is rebuilt with no
            // selection.
            languagePicker.Title = languagePicker.Items[LanguageIdToPickerIndex(LanguageId)];

            // Only updates the stored language; the constructor has already added the key.
            if (Application.Current.Properties.ContainsKey("Language"))
            {
                Application.Current.Properties["Language"] = Language;
            }

            // Rebuilds the login page so its contents come up again in the new language; the
            // static fields carry the choice over.
            App.Current.MainPage = new LoginPage();
        }
    }
}
