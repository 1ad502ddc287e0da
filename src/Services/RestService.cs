/*
 * Wraps every server call the app makes over one shared HttpClient that sends Basic authorization
 * built from Constants.Username and Constants.Password. Each request URL comes from
 * Constants.RestUrl, filled with an endpoint (often with a query string) and a tenant name. That
 * name comes from App.Tenant except in the tenant lookup. Most getters reset a public property,
 * replace it with the deserialized JSON on a success status and return it, so the property also
 * holds the last result. Errors inside each try are swallowed: the caller gets an empty list, an
 * empty object, null or false.
 */
using JalbeNex.app.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalbeNex.app.Services
{
    public class RestService : IRestService
    { 
        /// <summary>
        /// Created once in the constructor and reused by every request, so the Authorization header
        /// and the buffer limit apply to all calls.
        /// </summary>
        HttpClient client;
        /// <summary>
        /// Each list property is reset on every call to its getter and then holds that call's
        /// result; the caller receives the same instance.
        /// </summary>
        public List<TimelineEntry> TimelineEntries { get; set; }
        public List<TimelineEntry> PreSurgeryTimelineEntries { get; set; }
		public List<Faq> Faqs { get; set; }
        public List<Faq> PreSurgeryFaqs { get; set; }
		public List<RestrictedActivity> RestrictedActivities { get; set; }
		public List<CompletedEntry> CompletedEntries { get; set; }
        public List<PostOperativeText> PostOperativeTexts { get; set; }
        public string TenantName { get; set; }
        /// <summary>
        /// GetClinicAsync sets this to a new Clinic before the request and to the deserialized one
        /// on success.
        /// </summary>
        public Clinic Clinic { get; set; }



        public RestService()
        {
            // Credentials are joined as user:password and Base64-encoded, the form the Basic
            // scheme expects in the Authorization header.
            string credentials = String.Format("{0}:{1}", Constants.Username, Constants.Password);
            string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));

            client = new HttpClient();
            // A response larger than 256000 bytes makes HttpClient fail the read with an
            // exception, which each method's catch turns into its empty or failed result.
            client.MaxResponseContentBufferSize = 256000;
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encoded);

        }

        /// <summary>
        /// Trying to login user with username and password
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task<Patient> DoLogin(string username, string password)
        {
            // Stays null when the status is not a success or anything in the try throws, so a null
            // result means the login did not succeed.
            Patient user = null;
            try
            {
                // Here the URI is built inside the try, so a missing App.Tenant or a bad URL also
                // ends in a null result rather than an exception.
                var uri = new Uri(string.Format(Constants.RestUrl, "Login", App.Tenant.TenantName));

                // The credentials go in the body, so the password stays out of every log of the URL.
                var response = await client.PostAsync(uri, new FormUrlEncodedContent(new Dictionary<string, string> { { "username", username ?? "" }, { "password", password ?? "" } }));
               
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    user = JsonConvert.DeserializeObject<Patient>(content);
                     
                }
            }
            catch (Exception)
            {

            }
            return user;
        }

        /// <summary>
        /// Returns timeline texts in selected language
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public async Task<List<TimelineEntry>> GetTimelineEntriesAsync(int languageId)
        {

            // Reset first, so a failed request leaves an empty list both in the return value and
            // in the property.
            TimelineEntries = new List<TimelineEntry>();

            // The URI is built outside the try, so a null App.Tenant or a malformed URL throws to
            // the caller instead of giving an empty list. The same holds for every method below.
            var uri = new Uri(string.Format(Constants.RestUrl, "GetTimelineInstructions?languageId=" + languageId.ToString(), App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    TimelineEntries = JsonConvert.DeserializeObject<List<TimelineEntry>>(content);

                    foreach(TimelineEntry t in TimelineEntries)
                    {
                        //parse emoji
                        int.TryParse(t.EmojiCode, NumberStyles.HexNumber, null, out int unicode);
                       
                        Emoji emoji = new Emoji(unicode);
                        // Only a nonzero code changes the text: the Emoji's string form and a
                        // space are put before it, so a code of 0 leaves Text as it came.
                        if (unicode != 0)
                            t.Text = emoji + " " + t.Text;
                    }
                }

            }
            catch (Exception)
            {

            }

            return TimelineEntries;
        }

        /// <summary>
        /// Returns pre-surgery timeline texts in selected language
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public async Task<List<TimelineEntry>> GetPreSurgeryTimelineEntriesAsync(int languageId)
        {

            // Same flow as GetTimelineEntriesAsync, including the emoji prefix step, but against
            // the pre-surgery endpoint and stored in PreSurgeryTimelineEntries.
            PreSurgeryTimelineEntries = new List<TimelineEntry>();

            var uri = new Uri(string.Format(Constants.RestUrl, "GetPreSurgeryTimelineInstructions?languageId=" + languageId.ToString(), App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    PreSurgeryTimelineEntries = JsonConvert.DeserializeObject<List<TimelineEntry>>(content);

                    foreach (TimelineEntry t in PreSurgeryTimelineEntries)
                    {
                        //parse emoji
                        int.TryParse(t.EmojiCode, NumberStyles.HexNumber, null, out int unicode);

                        Emoji emoji = new Emoji(unicode);
                        if (unicode != 0)
                            t.Text = emoji + " " + t.Text;
                    }
                }

            }
            catch (Exception)
            {

            }

            return PreSurgeryTimelineEntries;
        }


        /// <summary>
        /// Returns all Faq entries in selected language
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public async Task<List<Faq>> GetFaqsAsync(int languageId)
		{

			// FAQs need no post-processing: on success the deserialized list replaces the empty
			// one as is.
			Faqs = new List<Faq>();

			var uri = new Uri(string.Format(Constants.RestUrl, "GetFAQs?languageId=" + languageId.ToString(), App.Tenant.TenantName));

			try
			{
				var response = await client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					var content = await response.Content.ReadAsStringAsync();
					Faqs = JsonConvert.DeserializeObject<List<Faq>>(content);

				}

			}
			catch (Exception)
			{

			}

			return Faqs;
		}

        /// <summary>
        /// Returns all pre-surgery Faq entries in selected language
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public async Task<List<Faq>> GetPreSurgeryFaqsAsync(int languageId)
        {

            // Mirrors GetFaqsAsync for the pre-surgery endpoint and the PreSurgeryFaqs property.
            PreSurgeryFaqs = new List<Faq>();

            var uri = new Uri(string.Format(Constants.RestUrl, "GetPreSurgeryFAQs?languageId=" + languageId.ToString(), App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    PreSurgeryFaqs = JsonConvert.DeserializeObject<List<Faq>>(content);

                }

            }
            catch (Exception)
            {

            }

            return PreSurgeryFaqs;
        }

        /// <summary>
        /// Returns all restricted activities in selected language
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public async Task<List<RestrictedActivity>> GetRestrictedActivitiesAsync(int languageId)
		{

			// Same reset-and-replace pattern as the other getters; the language only enters as the
			// languageId query value.
			RestrictedActivities = new List<RestrictedActivity>();

			var uri = new Uri(string.Format(Constants.RestUrl, "GetRestrictedActivities?languageId=" + languageId.ToString(), App.Tenant.TenantName));

			try
			{
				var response = await client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					var content = await response.Content.ReadAsStringAsync();
					RestrictedActivities = JsonConvert.DeserializeObject<List<RestrictedActivity>>(content);

				}

			}
			catch (Exception)
			{

			}

			return RestrictedActivities;
		}

        /// <summary>
        /// Return post operative body text
        /// </summary>
        /// <returns></returns>
        public async Task<List<PostOperativeText>> GetPostOperativeTextsAsync()
        {
            // Takes no language id; the endpoint is called with the tenant alone.
            PostOperativeTexts = new List<PostOperativeText>();

            var uri = new Uri(string.Format(Constants.RestUrl, "GetPostOperativeTexts", App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    PostOperativeTexts = JsonConvert.DeserializeObject<List<PostOperativeText>>(content);

                }

            }
            catch (Exception)
            {

            }

            return PostOperativeTexts;
        }
        
        /// <summary>
        /// Submits a new question from the patient
        /// </summary>
        /// <returns>Whether the server took the question</returns>
        public async Task<bool> SubmitNewQuestion(int patientId, string question, string emailSubject, string emailTo, string additionalData)
        {

            // Each text value is changed from null to an empty string and escaped with
            // Uri.EscapeDataString, so spaces, ampersands and other reserved characters stay
            // inside a single query value. The question travels in a GET query, not in a body.
            var uri = new Uri(string.Format(Constants.RestUrl, "SubmitNewQuestion?patientId=" + patientId.ToString() + "&question=" + Uri.EscapeDataString(question ?? "") +
                "&emailSubject=" + Uri.EscapeDataString(emailSubject ?? "") + "&emailTo=" + Uri.EscapeDataString(emailTo ?? "") + "&additionalData=" + Uri.EscapeDataString(additionalData ?? ""), App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                // True only for a success status; a failed status, an exception or a timeout ends
                // as false.
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Update changes on completed entries
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="activityIds"></param>
        /// <returns>Whether the server took the ids</returns>
        public async Task<bool> SetCompletedEntriesAsync(int patientId, string activityIds)
        {

            // activityIds is appended to the query exactly as passed in, so the caller supplies it
            // already in the form the endpoint reads.
            var uri = new Uri(string.Format(Constants.RestUrl, "SetCompletedActivities?patientId=" + patientId.ToString() + "&activityIds=" + activityIds, App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Return list of completed items based on patientId
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public async Task<List<CompletedEntry>> GetCompletedEntriesAsync(int patientId)
        {

            // Starts empty, so an empty server answer and a failed request both give an empty
            // list.
            CompletedEntries = new List<CompletedEntry>();

            var uri = new Uri(string.Format(Constants.RestUrl, "GetCompletedActivities?patientId=" + patientId.ToString(), App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    CompletedEntries = JsonConvert.DeserializeObject<List<CompletedEntry>>(content);

                }

            }
            catch (Exception)
            {

            }

            return CompletedEntries;
        }

        public async Task<Tenant> GetTenantNameAsync(string email)
        {
            // On failure the caller gets this empty Tenant with null fields rather than null.
            Tenant tenant = new Tenant();

            // Uses a fixed tenant segment instead of App.Tenant, so this lookup can run before any
            // tenant is chosen; the email is escaped, and null becomes empty.
            var uri = new Uri(string.Format(Constants.RestUrl, "GetTenantName?email=" + Uri.EscapeDataString(email ?? ""), "postopapp4"));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    tenant = JsonConvert.DeserializeObject<Tenant>(content);

                }

            }
            catch (Exception)
            {

            }
            return tenant;
        }

        public async Task<Clinic> GetClinicAsync()
        {
            // Same pattern for the clinic: on failure both the property and the result are a new
            // Clinic with default values rather than null.
            Clinic = new Clinic();

            var uri = new Uri(string.Format(Constants.RestUrl, "GetClinics", App.Tenant.TenantName));

            try
            {
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Clinic = JsonConvert.DeserializeObject<Clinic>(content);

                }

            }
            catch (Exception)
            {

            }
            return Clinic;
        }
    }
}
