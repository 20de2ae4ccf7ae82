/*
 * Holds one instructor nomination. Every user-entered field is required, the nominator's email
 * must pass the format check, and the creation time is set at construction.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class InstructorOfTheYear
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string NominatorName { get; set; }
        [Required]
        [EmailAddress]
        public string NominatorEmail { get; set; }
        [Required]
        public string InstructorName { get; set; }
        [Required]
        public string Reason { get; set; }
        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
