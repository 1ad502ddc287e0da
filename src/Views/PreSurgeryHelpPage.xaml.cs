/*
 * Shows the pre-surgery FAQ list held in App.PreSurgeryFaqs and lets the user filter it by
 * category through a picker. OnAppearing rebuilds the category list and shows all FAQs each time
 * the page appears, and the picker handler then narrows the list. Tapping a row toggles its answer
 * and, on iOS, raises a static event. Image taps open an email draft to a support address chosen
 * by the tenant, or a contact popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalbeNex.app.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreSurgeryHelpPage : ContentPage
    {
        /// <summary>
        /// Copy of the FAQs matching the picked category, bound as the list's items.
        /// </summary>
        List<Faq> faqsFiltered;

        public PreSurgeryHelpPage()
        {
            InitializeComponent();

           
            // Flips the tapped FAQ's answer visibility, then clears the selection so the same row
            // can be tapped again.
            listView.ItemTapped += async (sender, e) =>
            {
                var faq = (Faq)e.Item;
                faq.IsAnswerVisible = ! faq.IsAnswerVisible;

                // don't do anything if we just de-selected the row
                if (e.Item == null) return;
                ((ListView)sender).SelectedItem = null; // de-select the row

                // Only on iOS, waits briefly and then raises CellSizeChangedEvent. Other platforms
                // do nothing more.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        await Task.Delay(1);
                        CellSizeChangedEvent?.Invoke();
                        break;
                }


            };



            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;

            TapGestureRecognizer tapGestureRecognizerSupport = new TapGestureRecognizer();

            tapGestureRecognizerSupport.Tapped += async delegate (object sender, EventArgs e)
            {
                EmailClient emailClient = new EmailClient();

                List<string> recipients = new List<string>();
                // The recipient depends on the tenant name. Any other tenant leaves the list
                // empty, but the email is still opened.
                switch (App.Tenant.TenantName)
                {

                    case "sampleclinic-tenant":
                        recipients.Add("info@sampleclinic.example"); 
                        break;
                    case "postopapp4":
                        recipients.Add("support@postop-care.example");
                        break;
                    default:
                        break;
                }

                // The body is two blank lines followed by a sign-off with the patient's full name.
                await emailClient.SendEmail("Support",
                                      Environment.NewLine + Environment.NewLine + "Regards," + Environment.NewLine + App.Patient.FullName,
                                      recipients);
            };

            contactSupportImg.GestureRecognizers.Add(tapGestureRecognizerSupport);


            TapGestureRecognizer tapGestureRecognizerEmail = new TapGestureRecognizer();
            tapGestureRecognizerEmail.Tapped += async delegate (object sender, EventArgs e)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ContactClinicPopupPage());
            };

            emailImg.GestureRecognizers.Add(tapGestureRecognizerEmail);

        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            FaqCategory selected = (FaqCategory)picker.SelectedItem;

            if (selected != null)
            {

                // The "All" entry has no Id set, so it is recognised by its translated name
                // instead.
                if (selected.Name == new TranslateExtension().Translate("HelpPageCategoryAll"))
                {
                    faqsFiltered = new List<Faq>(App.PreSurgeryFaqs);
                }
                else
                {

                    // For example, picking a category with Id 3 keeps only FAQs whose
                    // FaqCategoryId is 3.
                    faqsFiltered = new List<Faq>(App.PreSurgeryFaqs.Where(p => p.FaqCategoryId == selected.Id));

                }

                listView.ItemsSource = faqsFiltered;
            }
         }

        /// <summary>
        /// Opens a modal question page with a translated title and a fixed feedback address.
        /// </summary>
        private async void NewQuestion_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelNewQuestion"), "feedback@postop-care.example", false));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resets the list to every FAQ, whatever the picker showed before.
            listView.ItemsSource = App.PreSurgeryFaqs;
            List<FaqCategory> categories = new List<FaqCategory>();
            // "All" always comes first, with Id left at its default.
            categories.Add(new FaqCategory() { Name = new TranslateExtension().Translate("HelpPageCategoryAll") });

            if (App.PreSurgeryFaqs != null)
            {
                foreach (var item in App.PreSurgeryFaqs)
                {
                    // Adds each category only once, keyed by Id, keeping the order in which each
                    // first appears.
                    if (!categories.Select(x => x.Id).Contains(item.FaqCategoryId))
                    {
                        categories.Add(new FaqCategory() { Id = item.FaqCategoryId, Name = item.FaqCategory });
                    }
                }

                // The picker's items are set only when FAQs are loaded.
                picker.ItemsSource = categories;
            }
        }
        /// <summary>
        /// Same modal page as NewQuestion_Click, but with the app-feedback title.
        /// </summary>
        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@postop-care.example", false));
        }

        public static event Action CellSizeChangedEvent;
    }
}
