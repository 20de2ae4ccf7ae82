/*
 * Holds one fellow nomination. The nominator's name and email, the nominee's name and the
 * leadership text are required; the nominee's email is optional but format-checked when given.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class Fellow
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string NominatorName { get; set; }
        [Required]
        [EmailAddress]
        public string NominatorEmail { get; set; }
        [Required]
        public string NomineeName { get; set; }
        [EmailAddress]
        public string NomineeEmail { get; set; }
        [Required]
        public string HowHasDemonstratedLeadership { get; set; }
        public string LinkedInLink { get; set; }
    }
}
