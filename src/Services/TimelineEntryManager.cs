/*
 * Passes every call straight to the IRestService given to its constructor and returns that
 * service's task unchanged. It adds no caching, validation or error handling of its own. Results,
 * failure values and the properties the service fills therefore come from the service
 * implementation. With RestService that means empty lists, null or false on errors.
 */
using JalbeNex.app.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeNex.app.Services
{
    public class TimelineEntryManager
    {
        /// <summary>
        /// Set once in the constructor; a null service is stored as is and fails only when a method
        /// is called.
        /// </summary>
        IRestService restService;

        public TimelineEntryManager(IRestService service)
        {
            restService = service;
        }

        /// <summary>
        /// Each method returns the task without awaiting it, so no extra async state machine wraps
        /// the call.
        /// </summary>
        public Task<List<TimelineEntry>> GetTimelineEntriesAsync(int languageId)
        {
            return restService.GetTimelineEntriesAsync(languageId);
        }

        public Task<List<TimelineEntry>> GetPreSurgeryTimelineEntriesAsync(int languageId)
        {
            return restService.GetPreSurgeryTimelineEntriesAsync(languageId);
        }

        public Task<List<Faq>> GetFaqsAsync(int languageId)
		{
			return restService.GetFaqsAsync(languageId);
		}

        public Task<List<Faq>> GetPreSurgeryFaqsAsync(int languageId)
        {
            return restService.GetPreSurgeryFaqsAsync(languageId);
        }

        public Task<List<RestrictedActivity>> GetRestrictedActivitiesAsync(int languageId)
		{
			return restService.GetRestrictedActivitiesAsync(languageId);
		}

        public Task<List<PostOperativeText>> GetPostOperativeTextsAsync()
        {
            return restService.GetPostOperativeTextsAsync();
        }


		public Task<List<CompletedEntry>> GetCompletedEntriesAsync(int patientId)
		{
			return restService.GetCompletedEntriesAsync(patientId);
		}

		public Task<bool> SetCompletedEntriesAsync(int patientId, string activityIds)
		{
			return restService.SetCompletedEntriesAsync(patientId, activityIds);
		}

		public Task<bool> SubmitNewQuestion(int patientId, string question, string emailSubject, string emailTo, string additionalData)
		{
			return restService.SubmitNewQuestion(patientId, question, emailSubject, emailTo, additionalData);
		}

		public Task<Patient> DoLogin(string username, string password)
		{
			return restService.DoLogin(username, password);
		}

        public Task<Tenant> GetTenantNameAsync(string email)
        {
            return restService.GetTenantNameAsync(email);
        }

        public Task<Clinic> GetClinicAsync()
        {
            return restService.GetClinicAsync();
        }
    }
    


}
