// Stand-in for the clinic's REST server, which RestService calls at Constants.RestUrl: a small
// web server on 127.0.0.1 that answers GET /{tenant}/app/{call}, and the form POST of Login, from
// one JSON data file (sample-data.json beside this file shows its form). A patient's
// OperationDay is counted from today, so the sample's operations stay ahead and past. Completed
// activities are kept in memory; a question is printed, as the real server e-mails it on.
// Start: ClinicServer PORT DATAFILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClinicServer
{
    public class ClinicServer
    {
        readonly Data data;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, List<int>> completed = new Dictionary<string, List<int>>();

        public ClinicServer(string dataFile)
        {
            data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop() => listener.Close();

        static void Main(string[] args)
        {
            new ClinicServer(args[1]).Start(int.Parse(args[0]));
            Console.WriteLine("[clinic server] listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                var response = context.Response;
                try
                {
                    var (status, answer) = Answer(context.Request);
                    response.StatusCode = status;
                    var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                    response.ContentType = "application/json; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception error)
                {
                    Console.WriteLine("[clinic server] " + error.Message);
                    response.StatusCode = 400;
                }
                response.Close();
            }
        }

        (int, object) Answer(HttpListenerRequest request)
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(data.Username + ":" + data.Password));
            if (request.Headers["Authorization"] != expected)
                return (401, null);

            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var query = request.QueryString;
            if (path.Length != 3 || path[1] != "app")
                return (404, null);

            string call = path[2];
            if (call == "GetTenantName")
            {
                var owner = data.Tenants.FirstOrDefault(t => t.Patients.Any(p => p.Email == query["email"]));
                return (200, owner == null ? null : new { owner.Id, UserEmail = query["email"], owner.TenantName });
            }

            var tenant = data.Tenants.FirstOrDefault(t => t.TenantName == path[0]);
            if (tenant == null)
                return (404, null);
            switch (call)
            {
                case "Login":
                    var form = HttpUtility.ParseQueryString(request.HttpMethod == "POST" ? new StreamReader(request.InputStream).ReadToEnd() : "");
                    var patient = tenant.Patients.FirstOrDefault(p => p.Email == form["username"] && p.Password == form["password"]);
                    return patient == null ? (401, null) : (200, new { patient.Id, patient.Email, patient.FullName, OperationDate = DateTime.Today.AddDays(patient.OperationDay) });
                case "GetTimelineInstructions":
                    return (200, InLanguage(tenant.TimelineEntries, query["languageId"]));
                case "GetPreSurgeryTimelineInstructions":
                    return (200, InLanguage(tenant.PreSurgeryTimelineEntries, query["languageId"]));
                case "GetFAQs":
                    return (200, InLanguage(tenant.Faqs, query["languageId"]));
                case "GetPreSurgeryFAQs":
                    return (200, InLanguage(tenant.PreSurgeryFaqs, query["languageId"]));
                case "GetRestrictedActivities":
                    return (200, InLanguage(tenant.RestrictedActivities, query["languageId"]));
                case "GetPostOperativeTexts":
                    return (200, tenant.PostOperativeTexts);
                case "GetClinics":
                    return (200, tenant.Clinic);
            }

            int patientId = int.Parse(query["patientId"]);
            string key = tenant.TenantName + "/" + patientId;
            switch (call)
            {
                case "SetCompletedActivities":
                    completed[key] = query["activityIds"].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                    Console.WriteLine("[clinic server] completed activities of patient " + key + ": " + query["activityIds"]);
                    return (200, true);
                case "GetCompletedActivities":
                    var ids = completed.TryGetValue(key, out var list) ? list : new List<int>();
                    return (200, ids.Select((id, i) => new { Id = i + 1, PatientId = patientId, ActivityId = id }));
                case "SubmitNewQuestion":
                    Console.WriteLine("[clinic server] question from patient " + key + " to " + query["emailTo"] + ", subject \"" + query["emailSubject"] + "\": \""
                        + query["question"] + "\" (" + query["additionalData"] + ")");
                    return (200, true);
            }
            return (404, null);
        }

        static IEnumerable<JObject> InLanguage(List<JObject> items, string languageId)
        {
            return items.Where(item => (string)item["LanguageId"] == languageId);
        }

        class Data
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public List<TenantData> Tenants { get; set; }
        }

        class TenantData
        {
            public string Id { get; set; }
            public string TenantName { get; set; }
            public JObject Clinic { get; set; }
            public List<PatientData> Patients { get; set; } = new List<PatientData>();
            public List<JObject> TimelineEntries { get; set; } = new List<JObject>();
            public List<JObject> PreSurgeryTimelineEntries { get; set; } = new List<JObject>();
            public List<JObject> Faqs { get; set; } = new List<JObject>();
            public List<JObject> PreSurgeryFaqs { get; set; } = new List<JObject>();
            public List<JObject> RestrictedActivities { get; set; } = new List<JObject>();
            public List<JObject> PostOperativeTexts { get; set; } = new List<JObject>();
        }

        class PatientData
        {
            public int Id { get; set; }
            public string Email { get; set; }
            public string FullName { get; set; }
            public int OperationDay { get; set; }
            public string Password { get; set; }
        }
    }
}
