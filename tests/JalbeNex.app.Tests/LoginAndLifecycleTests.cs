using System;
using System.IO;
using JalbeNex.app.Models;
using JalbeNex.app.Views;
using Xamarin.Forms;
using Xunit;

namespace JalbeNex.app.Tests
{
    /// <summary>
    /// Start, sleep, resume, login, language, push registration and terms of use, on the phone.
    /// </summary>
    public class LoginAndLifecycleTests
    {
        /// <summary>
        /// This is the alert the login page prints for a refused login, and the tests expect it for
        /// a wrong password, an unknown account and a server that can't be reached.
        /// </summary>
        const string InvalidLogin = "[alert] Error: Invalid username or password. [OK]";

        [Fact]
        public void AfterALoginARestartOpensTheHomeWithoutLoggingInAgain()
        {
            using var session = new PhoneSession();
            Assert.Contains("page LoginPage", session.Do("show"));

            Assert.Contains("page PreSurgeryHomePage", session.LogIn("ahead@test.example", "pw-ahead"));
            // The restart must keep the login, so the same home page appears without another LogIn
            // call.
            Assert.Contains("page PreSurgeryHomePage", session.Do("restart"));
        }

        [Fact]
        public void SleepStoresTheCompletedListsAndSendsThePostSurgeryIds()
        {
            using var session = new PhoneSession();
            session.LogIn("past@test.example", "pw-past");
            // Checking row 1 marks one activity as done, which gives sleep something to store and
            // send; the assertions below expect it to be activity 7.
            session.Do("check 1");

            session.Do("sleep");

            const string sent = "[clinic server] completed activities of patient postopapp4/1: 7";
            Assert.Contains(sent, session.PrintedOnceItHolds(sent));
            var stored = File.ReadAllText(Path.Combine(session.PhoneData, "properties.json"));
            // Each list is kept as a JSON string inside the JSON file, which is why the quotes are
            // escaped; the stored entry has Id and PatientId 0 and only ActivityId set.
            Assert.Contains("\"CompletedEntries\": \"[{\\\"Id\\\":0,\\\"PatientId\\\":0,\\\"ActivityId\\\":7}]\"", stored);
            Assert.Contains("\"PreSurgeryCompletedEntries\": \"[]\"", stored);
        }

        [Fact]
        public void ResumeRestoresTheChosenLanguage()
        {
            using var session = new PhoneSession();
            session.Do("pick languagePicker 2", "restart");
            // After the restart the language is still empty, and only the resume step below is
            // expected to bring back the Dutch choice.
            Assert.Equal("", LoginPage.Language);

            session.Do("sleep", "resume");

            Assert.Equal("nl-NL", LoginPage.Language);
        }

        [Fact]
        public void LoginStoresEveryFetchAfterAWrongPasswordAndAnUnknownEmail()
        {
            using var session = new PhoneSession();

            Assert.Contains(InvalidLogin, session.LogIn("past@test.example", "pw-ahead"));
            Assert.Contains(InvalidLogin, session.LogIn("nobody@test.example", "pw-past"));
            Assert.Contains("page HomePage", session.LogIn("past@test.example", "pw-past"));

            Assert.Contains("Take the pill", session.Property("TimelineEntries"));
            Assert.Contains("Pack the bag", session.Property("PreSurgeryTimelineEntries"));
            Assert.Contains("Can I wash?", session.Property("Faqs"));
            Assert.Contains("Breakfast?", session.Property("PreSurgeryFaqs"));
            Assert.Contains("Swimming", session.Property("RestrictedActivities"));
            // After a fresh login, lists with no entries are stored as "[]" and not left out, and
            // IsRegistered is stored as the string True.
            Assert.Equal("[]", session.Property("PostOperativeTexts"));
            Assert.Equal("[]", session.Property("CompletedEntries"));
            Assert.Equal("[]", session.Property("PreSurgeryCompletedEntries"));
            Assert.Contains("desk@test.example", session.Property("Clinic"));
            Assert.Contains("Pat Past", session.Property("Patient"));
            Assert.Contains("postopapp4", session.Property("Tenant"));
            Assert.Equal("True", session.Property("IsRegistered"));
        }

        [Fact]
        public void ALoginTriedWhileTheServerIsUnreachableLeavesALaterOneWorking()
        {
            using var session = new PhoneSession();
            string restUrl = Constants.RestUrl;
            Constants.RestUrl = "http://127.0.0.1:1/{1}/app/{0}";
            Assert.Contains(InvalidLogin, session.LogIn("past@test.example", "pw-past"));

            Constants.RestUrl = restUrl;

            Assert.Contains("page HomePage", session.LogIn("past@test.example", "pw-past"));
        }

        [Fact]
        public void TheChosenLanguageIsTheLanguageOfTheContent()
        {
            using var session = new PhoneSession();
            Assert.Contains("picker languagePicker: \"🇳🇱 Nederlands\"", session.Do("pick languagePicker 2"));

            var home = session.LogIn("past@test.example", "pw-past");

            // Home content arrives in the picked language, so the Dutch text of the entry replaces
            // the English one.
            Assert.Contains("\"\U0001F48A Neem de pil\"", home);
            Assert.DoesNotContain("Take the pill", home);
        }

        [Theory]
        [InlineData(1, 1, "")]
        [InlineData(6, 7, "it-IT")]
        public void APickerPositionGivesItsLanguageIdAndCulture(int position, int languageId, string culture)
        {
            using var session = new PhoneSession();

            session.Do("pick languagePicker " + position);

            Assert.Equal(languageId, LoginPage.LanguageId);
            Assert.Equal(culture, LoginPage.Language);
        }

        [Fact]
        public void LoginTagsThePhonesPushRegistrationWithTheEmailAndTenant()
        {
            using var session = new PhoneSession();

            var output = session.LogIn("past@test.example", "pw-past");

            // The push hub line must carry the account's e-mail and then the tenant as its tags.
            Assert.Matches(@"\[push hub\] registration \w+ tags: past@test.example, postopapp4", output);
            Assert.False(Application.Current.Properties.ContainsKey("NotifRegId"));
        }

        [Fact]
        public void ARegistrationGoneFromTheHubDoesNotStopTheLogin()
        {
            // Before the app starts, properties.json gets a registration tag and id left over from
            // earlier; the login must still open the home page and print nothing from the push
            // hub.
            using var session = new PhoneSession(folder => File.WriteAllText(Path.Combine(folder, "properties.json"), "{\"NotifRegTag\": \"gone\", \"NotifRegId\": \"gone\"}"));

            var output = session.LogIn("past@test.example", "pw-past");

            Assert.Contains("page HomePage", output);
            Assert.DoesNotContain("[push hub]", output);
        }

        [Fact]
        public void TheTermsOfUseShowTheDisclaimerWithVersionAndBuild()
        {
            using var session = new PhoneSession();

            var output = session.Do("tap termsLbl");

            Assert.Contains("[alert] Disclaimer: By using the ‘JalbeNex.app’", output);
            Assert.Contains("App Version: 1.0, Build: 1 [OK]", output);
        }

        [Theory]
        [InlineData(-36, 1)]
        [InlineData(-23, 0)]
        [InlineData(5, -1)]
        public void GetDaysPutsAPartialDayOnTheEarlierDay(int hoursFromNow, int days)
        {
            // GetDays counts the days since the operation, rounded down. For example, 36 hours ago
            // is 1.5 days and gives 1, 23 hours ago gives 0, and 5 hours ahead is about −0.21 days
            // and gives −1.
            App.Patient = new Patient { OperationDate = DateTime.Now.AddHours(hoursFromNow) };

            Assert.Equal(days, App.GetDays());
        }
    }
}
