/*
 * Each test class instance logs in as the first tenant's patient whose operation was three days
 * ago, so the home timeline opens on day 3. It then drives the phone with commands such as tap,
 * row, check, pick, toggle, choose, notify and restart, and asserts on the printed text. Some
 * tests instead reach into Xamarin.Forms objects directly: popup navigation, the modal stack, and
 * a private event handler called via reflection. Others point Constants.RestUrl at port 1, where
 * nothing listens, to make server calls fail. xUnit builds a new instance with a new PhoneSession
 * per test and disposes it afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using JalbeNex.app.Models;
using JalbeNex.app.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace JalbeNex.app.Tests
{
    /// <summary>
    /// MainPage's tabs on the phone, logged in as the patient whose operation was three days ago.
    /// </summary>
    public class PostSurgeryTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the session and its server exist
        /// when LogIn is called.
        /// </summary>
        readonly PhoneSession session = new PhoneSession();

        public PostSurgeryTests()
        {
            session.LogIn("past@test.example", "pw-past");
        }

        public void Dispose() => session.Dispose();

        [Fact]
        public void TheHomeTimelineShowsEachDaysEntriesByTimeOfDay()
        {
            // Day 3 holds entries 7, 8 and 9. Numbering runs on across the time-of-day groups, so
            // Sleep early in the Evening group is 3. Its EmojiCode of "0" gives no emoji before
            // the text. The description is shown cut short and ends in "...".
            var today = session.Do("show");
            Assert.Contains("label dayLabel: \"3\"", today);
            Assert.Contains("group \"Morning\"\n        1. \"\U0001F48A Take the pill\" [ ] \"one two three four five six seven eight nine...\"", today);
            Assert.Contains("group \"Evening\"", today);
            Assert.Contains("3. \"Sleep early\" [ ]\n", today);

            // Day 4 has only Walk; day 5 has no entries, so the empty message shows. resetDay
            // returns to day 3, three previousDay taps reach day 0, and a fourth tap crosses
            // before the operation to the pre-surgery page.
            Assert.Contains("1. \"Walk\" [ ]", session.Do("tap nextDay"));
            Assert.Contains("label dailyInstructionsTxt: \"Nothing to show here.", session.Do("tap nextDay"));
            Assert.Contains("label dayLabel: \"3\"", session.Do("tap resetDay"));
            Assert.Contains("\"\U0001F3E0 Arrive home\"", session.Do("tap previousDay", "tap previousDay", "tap previousDay"));
            Assert.Contains("page PreSurgeryHomePage", session.Do("tap previousDay"));
        }

        [Fact]
        public void TappingAnEntryShowsItsDescriptionOrItsVideo()
        {
            // Entry 1 has a plain description, so the alert shows all of it. Entry 2's description
            // contains a video link, so a popup opens with that link instead.
            Assert.Contains("[alert] \U0001F48A Take the pill: one two three four five six seven eight nine ten eleven twelve [OK]", session.Do("row 1"));

            var video = session.Do("row 2");

            Assert.Contains("popup VideoPopupPage\n  web view videoView: https://www.youtube.com/watch?v=test\n", video);
        }

        [Fact]
        public void ATickSurvivesTabsDaysAndARestartAndReachesTheServer()
        {
            // Entry 1 on day 3 is entry 7. The tick must survive tab switches, day changes and a
            // restart.
            Assert.Contains("1. \"\U0001F48A Take the pill\" (struck through) [x]", session.Do("check 1"));

            var home = session.Do("tap Restrictions", "tap My journey", "tap nextDay", "tap previousDay", "restart");

            Assert.Contains("1. \"\U0001F48A Take the pill\" (struck through) [x]", home);
            // The server logs tenant name and patient id. Because the app sends this without
            // waiting, it is polled for rather than read from Do.
            const string sent = "[clinic server] completed activities of patient postopapp4/1: 7\n";
            Assert.Contains(sent, session.PrintedOnceItHolds(sent));
        }

        [Fact]
        public void TheRemindersBellTurnsOffAndOnOnlyOnADayWithEntries()
        {
            // Day 3 has entries, so the bell toggles, and the off state survives a restart. Two
            // nextDay taps lead to day 5, which has no entries, so the bell refuses taps there.
            Assert.Contains("[alert] Done: You won't receive reminders. [OK]", session.Do("tap alarmIcon"));
            Assert.Contains("image alarmIcon: alarmOff.png (tap)", session.Do("restart"));
            Assert.Contains("[alert] Done: Reminders are all set. [OK]", session.Do("tap alarmIcon"));

            session.Do("tap nextDay", "tap nextDay");

            Assert.Contains("[refused] alarmIcon takes no tap now", session.Do("tap alarmIcon"));
        }

        [Fact]
        public void APushNotificationThatOpenedTheAppIsShownOnce()
        {
            // The notify command hands the app a title and message split at "|". After tab
            // switches and a restart, no alert may appear again.
            Assert.Contains("[alert] News: Check-up on Monday [OK]", session.Do("notify News|Check-up on Monday"));

            Assert.DoesNotContain("[alert]", session.Do("tap Restrictions", "tap My journey", "restart"));
        }

        [Fact]
        public void RestrictionsFilterByCategoryAndShowTheirDescription()
        {
            session.Do("tap Restrictions");
            // Picker index 3 is Care, so only Hat and Shower remain, numbered from 1. Index 1
            // shows all five again, with Gym last; row 4 in that full list is Swimming.
            var care = session.Do("pick picker 3");
            Assert.Contains("picker picker: \"All Icons\": 1 All | 2 Sport | 3 Care; picked 3", care);
            Assert.Contains("1. colour #FF99FFBB \"Hat\"", care);
            Assert.Contains("2. colour #FF99FFBB \"Shower\"", care);
            Assert.DoesNotContain("Swimming", care);

            Assert.Contains("5. colour #FFFFAD99 \"Gym\"", session.Do("pick picker 1"));
            Assert.Contains("[alert] Swimming: No pools. [OK]", session.Do("row 4"));
        }

        [Fact]
        public void RestrictionStatusPutsRedBeforeYellowWithInclusiveRangesAndSortsGreenFirst()
        {
            // Day 3 worked through: Hat is green from 3, so "since today"; Shower is green from 2,
            // so "since yesterday"; Cycling is yellow 2–5, so two more days (4 and 5); Swimming is
            // red to 3 and also yellow, and red wins, so "for today"; Gym is red to 4, so one more
            // day. Green rows come first, then yellow, then red. Each row is cut before its tap
            // hint, which must be present.
            var rows = session.Do("tap Restrictions").Split('\n').Where(line => line.Contains(". colour ")).Select(line => line.Trim());

            Assert.Equal(new[]
            {
                "1. colour #FF99FFBB \"Hat\" ok.png \"OK since today\"",
                "2. colour #FF99FFBB \"Shower\" ok.png \"OK since yesterday\"",
                "3. colour #FFFFFF99 \"Cycling\" warning.png \"Caution for 2 more days\"",
                "4. colour #FFFFAD99 \"Swimming\" ban.png \"Avoid for today\"",
                "5. colour #FFFFAD99 \"Gym\" ban.png \"Avoid for 1 more day\"",
            }, rows.Select(row => row.Substring(0, row.LastIndexOf(" \"Tap on"))));
        }

        [Fact]
        public void HelpCentreAnswersOpenAndCloseAndFilterByCategory()
        {
            var help = session.Do("tap Help Centre");
            // Categories come from the FAQs in order of first appearance after "all". The two
            // Wound care questions yield one entry.
            Assert.Contains("picker picker: \"Select Category\": 1 all | 2 Wound care | 3 Medication\n", help);

            // Tapping a row a second time closes the answer and turns the chevron back.
            Assert.Contains("1. \"Can I wash?\" chevronup.png \"From day 4.\"", session.Do("row 1"));
            Assert.Contains("1. \"Can I wash?\" chevron.png\n", session.Do("row 1"));
            // Under Wound care, Bleeding moves up to 2. Under all, it is back at 3.
            var woundCare = session.Do("pick picker 2");
            Assert.Contains("2. \"Bleeding?\"", woundCare);
            Assert.DoesNotContain("Painkillers?", woundCare);
            Assert.Contains("3. \"Bleeding?\"", session.Do("pick picker 1"));
        }

        [Fact]
        public void ANewQuestionReachesTheClinicAndCancelSendsNothing()
        {
            session.Do("tap Help Centre", "tap Send New Question", "type questionEditor Is swelling normal?");

            var sent = session.Do("tap Submit");

            // The recipient is not the clinic email from Data. The check stops at the start of the
            // device details.
            Assert.Contains("[clinic server] question from patient postopapp4/1 to feedback@postopcare.example, subject \"Ask a new question\": \"Is swelling normal?\" (Patient: Pat Past, Email: past@test.example, Manufacturer:+", sent);
            Assert.Contains("[alert] Success: Your question was submitted. [OK]", sent);
            Assert.Contains("page HelpPage", sent);
            // Cancel on the feedback page must send nothing and return to HomePage.
            Assert.Contains("label pageTitleLbl: \"Send Feedback\"", session.Do("tap My journey", "tap Send Feedback"));
            var cancelled = session.Do("type questionEditor Nice app", "tap Cancel");
            Assert.DoesNotContain("[clinic server]", cancelled);
            Assert.Contains("page HomePage", cancelled);
        }

        [Fact]
        public void AQuestionTheServerDoesNotTakeKeepsItsPageOpenWithTheText()
        {
            session.Do("tap Help Centre", "tap Send New Question", "type questionEditor Is swelling normal?");
            // Changed only after the page is open, so just the submit fails to connect. The page
            // must stay open with the typed text.
            Constants.RestUrl = "http://127.0.0.1:1/{1}/app/{0}";

            var failed = session.Do("tap Submit");

            Assert.Contains("[alert] Error: Your question could not be submitted. [OK]", failed);
            Assert.DoesNotContain("Success", failed);
            Assert.Contains("editor questionEditor: \"Is swelling normal?\"", failed);
        }

        [Fact]
        public void PatientSupportComposesToTheTenantsAddressSignedWithTheName()
        {
            // The recipient is not the clinic email from Data. In the second session, for the
            // other tenant, it comes out empty, while the signature still uses that patient's
            // name.
            Assert.Contains("[e-mail composer] to: support@postopcare.example; subject: Support; body: \\n\\nRegards,\\nPat Past\n", session.Do("tap Help Centre", "tap contactSupportImg"));

            using var other = new PhoneSession();
            other.LogIn("other@test.example", "pw-other");
            Assert.Contains("[e-mail composer] to: ; subject: Support; body: \\n\\nRegards,\\nOz Other\n", other.Do("tap Help Centre", "tap contactSupportImg"));
        }

        [Fact]
        public void ContactClinicNeedsTheSwitchThenComposesToTheClinic()
        {
            // The contact button refuses taps until switch1 is toggled.
            session.Do("tap Help Centre", "tap emailImg");
            Assert.Contains("[refused] contactButton takes no tap now", session.Do("tap contactButton"));

            var sent = session.Do("toggle switch1", "tap contactButton");

            Assert.Contains("[e-mail composer] to: desk@test.example; subject: Support; body: \\n\\nRegards,\\nPat Past\n", sent);
            Assert.Contains("page HelpPage", sent);
        }

        [Fact]
        public void EmergencyContactNeedsBothSwitchesThenDialsTheClinic()
        {
            // Emergency contact needs both switches. Its action sheet lists the clinic name;
            // Cancel dials nothing, and choosing the clinic dials the clinic's Telephone from
            // Data.
            session.Do("tap Help Centre", "tap emergencyContactImg", "toggle switch1");
            Assert.Contains("[refused] contactButton takes no tap now", session.Do("tap contactButton"));
            Assert.Contains("[action sheet] Call now: Test Clinic | Cancel", session.Do("toggle switch2", "tap contactButton"));
            Assert.DoesNotContain("[dialer]", session.Do("choose Cancel"));

            var called = session.Do("tap emergencyContactImg", "toggle switch1", "toggle switch2", "tap contactButton", "choose Test Clinic");

            Assert.Contains("[dialer] tel:+3211223344\n", called);
            Assert.Contains("page HelpPage", called);
        }

        [Fact]
        public void TheEmergencyContactClinicPopupDialsTheTelephoneItsCallerGives()
        {
            // The popup is pushed directly, with a number and name that appear nowhere in Data;
            // "show" then prints it so the commands can act on it.
            PopupNavigation.Instance.PushAsync(new EmergencyContactClinicPopupPage("+3299887766", "Night desk"));

            var called = session.Do("show", "toggle switch1", "toggle switch2", "tap contactButton", "choose Night desk");

            Assert.Contains("[action sheet] Call now: Night desk | Cancel", called);
            Assert.Contains("[dialer] tel:+3299887766\n", called);
        }

        [Fact]
        public void TheProfilesPdfIconsOpenTheDocumentViewer()
        {
            // Each PDF icon opens the viewer on its own document, and Close returns to
            // ProfilePage.
            Assert.Contains("web view pdfViewer: Quotation_-_Mr._Sample.pdf", session.Do("tap My profile", "tap consultation"));
            Assert.Contains("page ProfilePage", session.Do("tap Close"));
            Assert.Contains("web view pdfViewer: Jordan_Sample_-_OR-Report_29.10.2014.pdf", session.Do("tap surgery2"));
        }

        [Fact]
        public void TheCompletedListKeepsOneEntryAnIdAndIgnoresRemovingAnAbsentOne()
        {
            // Walks from the top modal MainPage through its NavigationPage to HomePage. Raise
            // calls the private CheckChanged handler with a CheckBox bound to a bare
            // TimelineEntry. Ticking 7 twice must leave one entry, and unticking 9, which was
            // never ticked, must change nothing, so only 7 remains.
            var home = (HomePage)((NavigationPage)((MainPage)Application.Current.NavigationProxy.ModalStack.Last()).CurrentPage).CurrentPage;
            var handler = typeof(HomePage).GetMethod("Checkbox_CheckChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            void Raise(int id, bool completed) => handler.Invoke(home, new object[] { new CheckBox { BindingContext = new TimelineEntry { Id = id, IsCompleted = completed } }, EventArgs.Empty });

            Raise(7, true);
            Raise(7, true);
            Raise(9, false);

            Assert.Equal(new[] { 7 }, App.CompletedEntries.Select(c => c.ActivityId));
        }
    }
}
