/*
 * Shows a list of FAQ entries that the user can filter by category, with tap-to-expand answers,
 * and offers contact options. OnAppearing binds the full App.Faqs list and builds the picker's
 * categories from it. Picking a category rebinds the list to a filtered copy. Tapping a row flips
 * its answer visibility and, on iOS, raises a static event after a short delay. Image taps open
 * email or popup pages, and two click handlers open NewQuestionPage modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalbeNex.app.Services;
using JalbeNex.app.Models;
using JalbeNex.app.ViewModels;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        /// <summary>
        /// Static, so any subscriber hears it from every HelpPage; it is raised only on iOS after a
        /// row's answer is toggled.
        /// </summary>
        public static event Action ViewCellSizeChangedEvent;

        /// <summary>
        /// Category-filtered copy of App.Faqs that the list is bound to after a picker change.
        /// </summary>
        List<Faq> faqsFiltered;

        public HelpPage()
        {
            InitializeComponent();

            listView.ItemTapped += async (sender, e) =>
            {
                var faq = (Faq)e.Item;
                // Toggling the model flag is what shows or hides the answer for that row.
                faq.IsAnswerVisible = !faq.IsAnswerVisible;
                if (e.Item == null)
                    return;

                ((ListView)sender).SelectedItem = null; //de-select the row

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        // Yields for one millisecond so the visibility change is processed before
                        // the size-changed event is raised.
                        await Task.Delay(1);
                        ViewCellSizeChangedEvent?.Invoke();
                        break;
                }
            };

            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;

            var tapGestureRecognizerSupport = new TapGestureRecognizer();
            tapGestureRecognizerSupport.Tapped += async (sender, e) =>
            {
                var emailClient = new EmailClient();
                List<string> recipients = new List<string>();

                // The support recipient depends on the current tenant's name; for any other tenant
                // the recipient list stays empty.
                if (App.Tenant.TenantName == "demo-clinic-tenant")
                {
                    recipients.Add("info@democlinic.example");
                }
                else if (App.Tenant.TenantName == "postopapp4")
                {
                    recipients.Add("support@postopcare.example");
                }

                // The email body is two blank lines, a sign-off and the patient's full name.
                await emailClient.SendEmail("Support", Environment.NewLine + Environment.NewLine + "Regards," + Environment.NewLine + App.Patient.FullName, recipients);
            };
            contactSupportImg.GestureRecognizers.Add(tapGestureRecognizerSupport);

            var tapGestureRecognizerEmail = new TapGestureRecognizer();
            tapGestureRecognizerEmail.Tapped += async (sender, e) =>
            {
                await PopupNavigation.Instance.PushAsync(new ContactClinicPopupPage(), true);
            };
            emailImg.GestureRecognizers.Add(tapGestureRecognizerEmail);

            var tapGestureRecognizerEmergency = new TapGestureRecognizer();
            tapGestureRecognizerEmergency.Tapped += async (sender, e) =>
            {
                await PopupNavigation.Instance.PushAsync(new EmergencyContactPopupPage(), true);
            };
            emergencyContactImg.GestureRecognizers.Add(tapGestureRecognizerEmergency);
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selected = (FaqCategory)picker.SelectedItem;
            if (selected != null)
            {
                // The "all" entry is recognised by its translated name, the same text OnAppearing
                // gave it.
                if (selected.Name == new TranslateExtension().Translate("HelpPageCategoryAll"))
                {
                    faqsFiltered = new List<Faq>(App.Faqs);
                }
                else
                {
                    // Builds a new list rather than filtering in place, so App.Faqs itself is not
                    // changed.
                    faqsFiltered = new List<Faq>(App.Faqs.Where(p => p.FaqCategoryId == selected.Id));
                }

                listView.ItemsSource = faqsFiltered;
            }
        }

        async void NewQuestion_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelNewQuestion"), "feedback@postopcare.example",false));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            listView.ItemsSource = App.Faqs;

            List<FaqCategory> categories = new List<FaqCategory>();

            // The "all" entry comes first and has no Id set.
            categories.Add(new FaqCategory() { Name = new TranslateExtension().Translate("HelpPageCategoryAll") });

            // Adds one category per distinct FaqCategoryId, in order of first appearance. For
            // example, FAQs with ids 3, 5, 3 give All, 3, 5.
            foreach (var faq in App.Faqs)
            {
                if (!categories.Select(x => x.Id).Contains(faq.FaqCategoryId))
                {
                    categories.Add(new FaqCategory() { Id = faq.FaqCategoryId, Name = faq.FaqCategory });
                }
            }

            picker.ItemsSource = categories;
        }

        async void SendFeedback_Click(object sender, EventArgs e)
        {
            // Same page as NewQuestion_Click, with only the translated title changed.
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@postopcare.example", false));
        }
    }
}
