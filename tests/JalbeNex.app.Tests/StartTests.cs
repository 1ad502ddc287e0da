/*
 * Each theory case writes a properties.json into the phone folder through the session's prepare
 * callback, before the app starts. The case then checks which page the app opens on: without
 * IsRegistered, or with it false, the app opens on LoginPage whatever the date; when it is true,
 * an operation in two days gives PreSurgeryHomePage and one three days ago gives HomePage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;

namespace JalbeNex.app.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The phone starts the app on data that an earlier run stored.
        /// </summary>
        [Theory]
        [InlineData(null, -3, "page LoginPage")]
        [InlineData(false, -3, "page LoginPage")]
        [InlineData(true, 2, "page PreSurgeryHomePage")]
        [InlineData(true, -3, "page HomePage")]
        public void StartShowsWhatTheStoredRegistrationAndOperationDateCallFor(bool? registered, int operationDay, string page)
        {
            using var session = new PhoneSession(folder =>
            {
                var properties = new Dictionary<string, object>
                {
                    ["Patient"] = JsonConvert.SerializeObject(new { Id = 1, OperationDate = DateTime.Today.AddDays(operationDay) }),
                    ["TimelineEntries"] = "[]",
                    ["PreSurgeryTimelineEntries"] = "[]",
                    ["CompletedEntries"] = "[]",
                    ["PreSurgeryCompletedEntries"] = "[]",
                };
                // A null case leaves the key out entirely, so a missing key is tested apart from a
                // stored false.
                if (registered != null)
                    properties["IsRegistered"] = registered;
                File.WriteAllText(Path.Combine(folder, "properties.json"), JsonConvert.SerializeObject(properties));
            });

            Assert.Contains(page, session.Do("show"));
        }
    }
}
