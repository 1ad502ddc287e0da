/*
 * Holds a clinic's name, email and telephone contact.
 */
namespace JalbeNex.app.Models
{
    public class Clinic
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
    }
}
