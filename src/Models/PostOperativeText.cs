/*
 * Text keyed by day and part of day, from the post-operative texts endpoint.
 */
namespace JalbeNex.app.Models
{
    public class PostOperativeText
    {
        public int Day { get; set; }
        public int PartOfTheDay { get; set; }
        public string Value { get; set; }
    }
}
