/*
 * Each test gets a temporary folder holding a JSON data file, which a ClinicServer serves on a
 * free loopback port, and the Phone started on its own data folder while console output is
 * captured in memory. Do clears that capture, runs each command through Phone.Do in order and
 * returns everything written meanwhile. PrintedOnceItHolds polls the same buffer for text written
 * after Do has returned. Construction order matters: the server and the REST URL environment
 * variable exist before Phone.Start, and the console is redirected before it so startup output is
 * captured too. Test parallelization is turned off because the console, environment variables and
 * static app state are shared by the whole process.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalbeNex.app.Tests
{
    /// <summary>
    /// The app on the phone stand-in, started on fresh data against its own clinic server
    /// stand-in on a loopback port, which serves the data below. What the phone, the server and
    /// the plug-ins print is what Do returns.
    /// </summary>
    sealed class PhoneSession : IDisposable
    {
        /// <summary>
        /// Written to server.json for ClinicServer to serve. OperationDay is relative to today:
        /// RestServiceTests expects -3 to come back as today minus three days. Restriction ranges
        /// may overlap; for Swimming, red 0–3 and yellow 2–10 both cover day 3, and the tests
        /// expect red. The second tenant's patient also has Id 1 and no timeline, FAQ or
        /// restriction data, so only the tenant tells the two patients apart.
        /// </summary>
        public const string Data = """
            {
              "Username": "admin01", "Password": "<password>",
              "Tenants": [
                {
                  "Id": "1", "TenantName": "postopapp4",
                  "Clinic": { "Name": "Test Clinic", "Email": "desk@test.example", "Telephone": "+3211223344" },
                  "Patients": [
                    { "Id": 1, "Email": "past@test.example", "FullName": "Pat Past", "OperationDay": -3, "Password": "pw-past" },
                    { "Id": 2, "Email": "ahead@test.example", "FullName": "Ann Ahead", "OperationDay": 2, "Password": "pw-ahead" }
                  ],
                  "TimelineEntries": [
                    { "Id": 1, "Day": 0, "Text": "Arrive home", "TimeOfDay": "Morning", "EmojiCode": "1F3E0", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 7, "Day": 3, "Text": "Take the pill", "Description": "one two three four five six seven eight nine ten eleven twelve", "TimeOfDay": "Morning", "EmojiCode": "1F48A", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 8, "Day": 3, "Text": "Watch the video", "Description": "See https://www.youtube.com/watch?v=test first", "TimeOfDay": "Evening", "EmojiCode": "1F3AC", "LanguageId": 1 },
                    { "Id": 9, "Day": 3, "Text": "Sleep early", "Description": "Sleep", "TimeOfDay": "Evening", "EmojiCode": "0", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 10, "Day": 4, "Text": "Walk", "TimeOfDay": "Morning", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 107, "Day": 3, "Text": "Neem de pil", "TimeOfDay": "Morning", "EmojiCode": "1F48A", "HasToggle": true, "LanguageId": 2 }
                  ],
                  "PreSurgeryTimelineEntries": [
                    { "Id": 51, "Day": 1, "Text": "Shower", "TimeOfDay": "Morning", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 52, "Day": 2, "Text": "Pack the bag", "Description": "Pack loose clothes", "TimeOfDay": "Morning", "HasToggle": true, "LanguageId": 1 },
                    { "Id": 53, "Day": 2, "Text": "No food after midnight", "TimeOfDay": "Evening", "HasToggle": true, "LanguageId": 1 }
                  ],
                  "Faqs": [
                    { "Question": "Can I wash?", "Answer": "From day 4.", "FaqCategoryId": 1, "FaqCategory": "Wound care", "LanguageId": 1 },
                    { "Question": "Painkillers?", "Answer": "Paracetamol only.", "FaqCategoryId": 2, "FaqCategory": "Medication", "LanguageId": 1 },
                    { "Question": "Bleeding?", "Answer": "A little is normal.", "FaqCategoryId": 1, "FaqCategory": "Wound care", "LanguageId": 1 }
                  ],
                  "PreSurgeryFaqs": [
                    { "Question": "Breakfast?", "Answer": "A light one.", "FaqCategoryId": 3, "FaqCategory": "Preparation", "LanguageId": 1 }
                  ],
                  "RestrictedActivities": [
                    { "Title": "Swimming", "Category": "Sport", "RedFrom": 0, "RedTo": 3, "YellowFrom": 2, "YellowTo": 10, "GreenFrom": 11, "Description": "No pools.", "LanguageId": 1 },
                    { "Title": "Gym", "Category": "Sport", "RedFrom": 0, "RedTo": 4, "YellowFrom": 5, "YellowTo": 9, "GreenFrom": 10, "LanguageId": 1 },
                    { "Title": "Cycling", "Category": "Sport", "RedFrom": 0, "RedTo": 1, "YellowFrom": 2, "YellowTo": 5, "GreenFrom": 6, "LanguageId": 1 },
                    { "Title": "Hat", "Category": "Care", "RedFrom": 0, "RedTo": 0, "YellowFrom": 1, "YellowTo": 2, "GreenFrom": 3, "LanguageId": 1 },
                    { "Title": "Shower", "Category": "Care", "RedFrom": 0, "RedTo": 0, "YellowFrom": 1, "YellowTo": 1, "GreenFrom": 2, "LanguageId": 1 }
                  ]
                },
                {
                  "Id": "2", "TenantName": "othertenant",
                  "Clinic": { "Name": "Other Clinic", "Email": "desk@other.example", "Telephone": "+3200000000" },
                  "Patients": [ { "Id": 1, "Email": "other@test.example", "FullName": "Oz Other", "OperationDay": -3, "Password": "pw-other" } ]
                }
              ]
            }
            """;

        /// <summary>
        /// Read when the type initializes, before any session redirects the console, so Dispose
        /// restores the real console and not another session's writer.
        /// </summary>
        static readonly TextWriter StandardOutput = Console.Out;
        /// <summary>
        /// Holds all captured console text; it is read and cleared only under a lock on writer.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// A synchronized wrapper locks on itself for each write, so lock (writer) keeps clearing
        /// and reading from interleaving with writes made on other threads.
        /// </summary>
        readonly TextWriter writer;
        readonly ClinicServer.ClinicServer server;

        /// <summary>
        /// A new uniquely named temporary directory per session, so a second session opened inside
        /// a test has its own server file and phone data.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("jalbenex-").FullName;

        public string PhoneData => Path.Combine(Folder, "phone");

        public PhoneSession(Action<string> prepare = null)
        {
            // The server reads its data from this file, so it must be written before the server is
            // constructed.
            string dataFile = Path.Combine(Folder, "server.json");
            File.WriteAllText(dataFile, Data);
            server = new ClinicServer.ClinicServer(dataFile);
            int port = FreePort();
            server.Start(port);
            // The placeholders are left for the app to fill. This must be set before Phone.Start
            // so the started app calls this session's server.
            Environment.SetEnvironmentVariable("JALBENEX_REST_URL", "http://127.0.0.1:" + port + "/{1}/app/{0}");
            Directory.CreateDirectory(PhoneData);
            // Lets a caller seed the phone's data folder (StartTests writes properties.json)
            // before the app starts and reads it.
            prepare?.Invoke(PhoneData);
            writer = TextWriter.Synchronized(output);
            // Redirected before the phone starts so the first screen printed at startup lands in
            // the buffer.
            Console.SetOut(writer);
            Phone = global::Phone.Phone.Start(PhoneData);
        }

        public global::Phone.Phone Phone { get; }

        /// <summary>
        /// Carries out the commands; returns what was printed meanwhile, the last screen at its end.
        /// </summary>
        public string Do(params string[] commands)
        {
            // Clearing first means Do returns only the output of its own commands.
            lock (writer)
                output.GetStringBuilder().Clear();
            // Commands run one after another on this thread. Anything the app finishes in the
            // background after the last command may be missing from the result.
            foreach (var command in commands)
                Phone.Do(command);
            return Printed;
        }

        /// <summary>
        /// What was printed since the last Do, once it holds the text or ten seconds have passed:
        /// for what the app sends without waiting for the answer.
        /// </summary>
        public string PrintedOnceItHolds(string text)
        {
            // SpinUntil returns false after ten seconds; that result is ignored and the text is
            // returned anyway, so the caller's assertion fails with the full output to inspect.
            SpinWait.SpinUntil(() => Printed.Contains(text), TimeSpan.FromSeconds(10));
            return Printed;
        }

        string Printed
        {
            get { lock (writer) return output.ToString(); }
        }

        /// <summary>
        /// Fills the username and password fields and taps loginBtn as three commands of one Do, so
        /// the result is the screen after login.
        /// </summary>
        public string LogIn(string email, string password) => Do("type username " + email, "type password " + password, "tap loginBtn");

        /// <summary>
        /// Reads a value the app stored in Application.Current.Properties and returns it as a
        /// string, for checking what was saved without restarting.
        /// </summary>
        public string Property(string key) => Xamarin.Forms.Application.Current.Properties[key].ToString();

        static int FreePort()
        {
            // Port 0 makes the operating system pick an unused port. The listener is stopped again
            // so the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The server is stopped before the folder is deleted because its data file is inside
            // that folder; the recursive delete also removes the phone's data.
            server.Stop();
            Console.SetOut(StandardOutput);
            Directory.Delete(Folder, true);
        }
    }
}
