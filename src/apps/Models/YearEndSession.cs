/*
 * Describes one year-end session: a code that registrations match through their Meeting field, a
 * title, start and end times, and a registration status text.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class YearEndSession
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string RegistrationStatus { get; set; }
    }
}
