/*
 * Each test logs in as the first tenant's patient whose operation is in two days, so the app opens
 * on the pre-surgery pages with a tappable day label. Other tests open a second session as the
 * post-surgery patient, or overwrite the stored Patient property to move the operation to today.
 * Screens are read from the printed output, except for one FAQ picker set directly through
 * Xamarin.Forms.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace JalbeNex.app.Tests
{
    /// <summary>
    /// PreSurgeryMainPage's tabs on the phone, logged in as the patient whose operation is in two
    /// days.
    /// </summary>
    public class PreSurgeryTests : IDisposable
    {
        readonly PhoneSession session = new PhoneSession();

        public PreSurgeryTests()
        {
            session.LogIn("ahead@test.example", "pw-ahead");
        }

        public void Dispose() => session.Dispose();

        [Fact]
        public void TheCountdownShowsThePreOpDayWhoseTicksAreStoredAtOnce()
        {
            // Two days ahead shows the pre-surgery entries for day 2, 52 and 53. Even a short
            // description gets "...".
            var countdown = session.Do("show");
            Assert.Contains("label dayLabel: \"2\" (tap)", countdown);
            Assert.Contains("1. \"Pack the bag\" [ ] \"Pack loose clothes...\"", countdown);
            Assert.Contains("2. \"No food after midnight\" [ ]", countdown);
            Assert.Contains("[alert] Pack the bag: Pack loose clothes [OK]", session.Do("row 1"));
            Assert.Contains("[alert] Disclaimer: By using", session.Do("tap By continuing you accept our terms of use."));

            session.Do("check 1");

            // The tick is already in the stored properties before any restart, as entry 52.
            Assert.Contains("\"ActivityId\":52", session.Property("PreSurgeryCompletedEntries"));
            Assert.Contains("1. \"Pack the bag\" (struck through) [x]", session.Do("restart"));
            Assert.Contains("label pageTitleLbl: \"Send Feedback\"", session.Do("tap Send Feedback"));
        }

        [Fact]
        public void StepsBeforeTheOperationLeadToThePreOpDayAndTheDayLabelLeadsBack()
        {
            using var past = new PhoneSession();
            past.LogIn("past@test.example", "pw-past");

            // From day 3, four previousDay taps pass day 0 and land on pre-surgery day 1, with its
            // Shower entry. Tapping the day label there returns to HomePage at day 0.
            var preOp = past.Do("tap previousDay", "tap previousDay", "tap previousDay", "tap previousDay");

            Assert.Contains("page PreSurgeryHomePage", preOp);
            Assert.Contains("label dayLabel: \"1\" (tap)", preOp);
            Assert.Contains("1. \"Shower\" [ ]", preOp);
            var home = past.Do("tap dayLabel");
            Assert.Contains("page HomePage", home);
            Assert.Contains("label dayLabel: \"0\"", home);
        }

        [Fact]
        public void OnTheSurgeryDayThePostSurgeryPagesTakeOver()
        {
            // The stored patient now has its operation today. Switching tabs must make the app
            // show the post-surgery tabs at day 0.
            Application.Current.Properties["Patient"] = JsonConvert.SerializeObject(new { Id = 2, OperationDate = DateTime.Today });

            var home = session.Do("tap Clinic", "tap My journey");

            Assert.Contains("tabs: [My journey] | Restrictions | Help Centre | My profile\npage HomePage", home);
            Assert.Contains("label dayLabel: \"0\"", home);
        }

        [Fact]
        public void TheClinicTabOpensItsPagesAndTheirFeedback()
        {
            session.Do("tap Clinic");
            // Each Clinic page is opened from the Clinic list and left with back. Cancel on the
            // suggestion page returns to LocationPage, and close on the chat returns to
            // ClinicPage.
            var location = session.Do("tap Location");
            Assert.Contains("map pin: \"Dr. Renmelor\", Example Street 34 at 50.914496, 5.3449", location);
            Assert.Contains("map pin: \"N°7, The Private Guesthouse\", Sample Lane 7 at 50.9112299, 5.3502607", location);
            Assert.Contains("page NewQuestionPage", session.Do("tap Suggestion"));
            Assert.Contains("page LocationPage", session.Do("tap Cancel"));
            Assert.Contains("page TravelPage: Travel", session.Do("back", "tap Travel"));
            Assert.Contains("page AccommodationPage: Accommodation", session.Do("back", "tap Accommodation"));
            Assert.Contains("web view pdfViewer: Confirmation_letter_example.pdf", session.Do("back", "tap Required documents", "tap pdf5"));
            Assert.Contains("page DocumentsPage: Required documents", session.Do("tap Close"));
            Assert.Contains("web view webView: html with script https://storage.googleapis.com/code.snapengage.com/js/", session.Do("back", "tap Chat"));
            Assert.Contains("page ClinicPage: Clinic", session.Do("tap close"));
        }

        [Fact]
        public void PreSurgeryHelpOpensAnswersAsksAndContacts()
        {
            // Only the pre-surgery FAQ is listed, and tapping it again closes it.
            Assert.Contains("1. \"Breakfast?\" chevronup.png \"A light one.\"", session.Do("tap Help", "row 1"));
            Assert.Contains("1. \"Breakfast?\" chevron.png\n", session.Do("row 1"));
            var help = (ContentPage)((NavigationPage)((TabbedPage)Application.Current.NavigationProxy.ModalStack.Last()).CurrentPage).CurrentPage;
            // Index 0 selects all categories. All must still mean the pre-surgery FAQs only,
            // without the post-surgery questions.
            help.FindByName<Picker>("picker").SelectedIndex = 0;
            var all = session.Do("show");
            Assert.Contains("1. \"Breakfast?\"", all);
            Assert.DoesNotContain("Can I wash?", all);
            Assert.Contains("label pageTitleLbl: \"Ask a new question\"", session.Do("tap Send New Question"));
            Assert.Contains("[e-mail composer] to: support@postop-care.example; subject: Support; body: \\n\\nRegards,\\nAnn Ahead\n", session.Do("tap Cancel", "tap contactSupportImg"));
            // The clinic e-mail needs switch1 first, as on the post-surgery Help page.
            Assert.Contains("[e-mail composer] to: desk@test.example;", session.Do("tap emailImg", "toggle switch1", "tap contactButton"));
        }
    }
}
