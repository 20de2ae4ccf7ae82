/*
 * Holds one team-of-the-year nomination. Organization, nominator name and nominator email are
 * required, with the email format-checked; the rest is free text, and a creation time is set at
 * construction.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class TeamOfTheYearAward
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string Organization { get; set; }
        /// <summary>
        /// Counts are stored as strings, so no numeric format or range is enforced.
        /// </summary>
        public string NumberOfPayrollStaff { get; set; }
        public string Members { get; set; }
        public string NumberOfEmployees { get; set; }
        [Required]
        public string NominatorName { get; set; }
        [Required]
        [EmailAddress]
        public string NominatorEmail { get; set; }
        public string Priorities { get; set; }
        public string Contributions { get; set; }
        public string Exceptional { get; set; }
        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
