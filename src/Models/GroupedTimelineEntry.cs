/*
 * Timeline entries as an observable collection, plus two names that raise no change notifications.
 */
using System.Collections.ObjectModel;

namespace JalbeNex.app.Models
{
	public class GroupedTimelineEntry : ObservableCollection<TimelineEntry>
    {
        public string LongName { get; set; }

        public string ShortName { get; set; }
    }
}
