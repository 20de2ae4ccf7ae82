/*
 * Stores one evaluator sign-up with a required name and email, an optional organization, a consent
 * flag that defaults to false, and a creation time set at construction.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class FitnessEvaluator
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string FullName { get; set; }
        public string Organization { get; set; }
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public bool CASLConsent { get; set; }
        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
