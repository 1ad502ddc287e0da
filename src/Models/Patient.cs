/*
 * Holds a patient's id, email, full name and operation date.
 */
using System;

namespace JalbeNex.app.Models
{
    public class Patient
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public DateTime OperationDate { get; set; }
    }
}
