/*
 * Links a patient id to one completed activity id, as returned by GetCompletedActivities.
 */
namespace JalbeNex.app.Models
{
    public class CompletedEntry
    {
        public int Id { get; set; }
        public int PatientId { get; set; }
        public int ActivityId { get; set; }
    }
}
