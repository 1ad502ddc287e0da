using System.Collections.Generic;
using System.Threading.Tasks;
using JalbeNex.app.Models;

namespace JalbeNex.app.Services
{
    /// <summary>
    /// Every content call takes a languageId so the server returns text in the patient's language.
    /// SubmitNewQuestion and SetCompletedEntriesAsync answer whether the server took the call.
    /// activityIds is passed as one string, not a list.
    /// </summary>
    public interface IRestService
    {
        Task<List<TimelineEntry>> GetTimelineEntriesAsync(int languageId);
        Task<List<TimelineEntry>> GetPreSurgeryTimelineEntriesAsync(int languageId);
        Task<List<Faq>> GetFaqsAsync(int languageId);
        Task<List<Faq>> GetPreSurgeryFaqsAsync(int languageId);
        Task<List<RestrictedActivity>> GetRestrictedActivitiesAsync(int languageId);
        Task<List<PostOperativeText>> GetPostOperativeTextsAsync();
        Task<bool> SubmitNewQuestion(int patientId, string question, string emailSubject, string emailTo, string additionalData);
        Task<bool> SetCompletedEntriesAsync(int patientId, string activityIds);
        Task<List<CompletedEntry>> GetCompletedEntriesAsync(int patientId);
        Task<Patient> DoLogin(string username, string password);
        Task<Tenant> GetTenantNameAsync(string email);
        Task<Clinic> GetClinicAsync();
    }
}
