/*
 * Calls App.TimelineEntryManager directly, without phone commands. Each test still opens a
 * PhoneSession first, so the server runs and the app's REST URL points at it. Most set the static
 * App.Tenant from GetTenantNameAsync before calling tenant-specific methods. The last test sets a
 * tenant name absent from Data, then an unreachable port, and expects false rather than an
 * exception.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace JalbeNex.app.Tests
{
    /// <summary>
    /// The REST calls through App.TimelineEntryManager, as App creates it, against the clinic
    /// server stand-in.
    /// </summary>
    public class RestServiceTests
    {
        [Fact]
        public async Task LoginTakesOnlyThePasswordOfThatPatient()
        {
            using var session = new PhoneSession();
            App.Tenant = await App.TimelineEntryManager.GetTenantNameAsync("past@test.example");

            Assert.Equal("postopapp4", App.Tenant.TenantName);
            // Another patient's password gives null, not a patient.
            Assert.Null(await App.TimelineEntryManager.DoLogin("past@test.example", "pw-ahead"));
            var patient = await App.TimelineEntryManager.DoLogin("past@test.example", "pw-past");
            Assert.Equal("Pat Past", patient.FullName);
            // OperationDay -3 in Data arrives as the date three days before today.
            Assert.Equal(DateTime.Today.AddDays(-3), patient.OperationDate);
        }

        [Fact]
        public async Task AnUnknownEmailHasNoTenant()
        {
            using var session = new PhoneSession();

            Assert.Null(await App.TimelineEntryManager.GetTenantNameAsync("nobody@test.example"));
        }

        [Fact]
        public async Task TheTimelineComesInTheAskedLanguageWithTheEmojiBeforeTheText()
        {
            using var session = new PhoneSession();
            App.Tenant = await App.TimelineEntryManager.GetTenantNameAsync("past@test.example");

            var dutch = await App.TimelineEntryManager.GetTimelineEntriesAsync(2);
            var english = await App.TimelineEntryManager.GetTimelineEntriesAsync(1);

            // Language 2 returns only entry 107, with its emoji put before the text.
            Assert.Equal(new[] { "\U0001F48A Neem de pil" }, dutch.Select(e => e.Text));
            Assert.Contains("\U0001F48A Take the pill", english.Select(e => e.Text));
            Assert.Contains("Sleep early", english.Select(e => e.Text));
        }

        [Fact]
        public async Task CompletedIdsSentAreReadBack()
        {
            using var session = new PhoneSession();
            App.Tenant = await App.TimelineEntryManager.GetTenantNameAsync("past@test.example");

            // Ids go as one comma-separated string. Id 3 belongs to no timeline entry in Data, and
            // it still comes back, in the order sent, with PatientId 1.
            Assert.True(await App.TimelineEntryManager.SetCompletedEntriesAsync(1, "3,7"));
            var completed = await App.TimelineEntryManager.GetCompletedEntriesAsync(1);

            Assert.Equal(new[] { 3, 7 }, completed.Select(c => c.ActivityId));
            Assert.All(completed, c => Assert.Equal(1, c.PatientId));
        }

        [Fact]
        public async Task CompletedIdsAndQuestionsTheServerDoesNotTakeAreReportedSo()
        {
            using var session = new PhoneSession();
            App.Tenant = new Models.Tenant { TenantName = "nosuchtenant" };

            Assert.False(await App.TimelineEntryManager.SetCompletedEntriesAsync(1, "3,7"));
            Assert.False(await App.TimelineEntryManager.SubmitNewQuestion(1, "Is swelling normal?", "Ask a new question", "desk@test.example", ""));
            // Port 1 has no listener, so the call fails to connect, and this too must come back as
            // false.
            Constants.RestUrl = "http://127.0.0.1:1/{1}/app/{0}";
            Assert.False(await App.TimelineEntryManager.SetCompletedEntriesAsync(1, "3,7"));
        }
    }
}
