/*
 * Plain data for one restricted activity from the server: red and yellow from/to bounds, a green
 * start, text fields, icon, sort order and DaysTo. No logic here checks the bounds.
 */
namespace JalbeNex.app.Models
{
	public class RestrictedActivity
	{
		public int Id { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public int RedFrom { get; set; }
        public int RedTo { get; set; }
        public int YellowFrom { get; set; }
        public int YellowTo { get; set; }
        public int GreenFrom { get; set; }
        public string TextColor { get; set; }
        public string Note { get; set; }
        public string Icon { get; set; }
        public int Order { get; set; }
        public int DaysTo { get; set; }
        public string Description { get; set; }
    }
}
