/*
 * Plain data holder for an FAQ category: a numeric id and a name.
 */
namespace JalbeNex.app.Models
{
    public class FaqCategory
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
