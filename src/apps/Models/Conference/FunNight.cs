/*
 * Holds one fun-night registrant as a plain data class. Its attributes tell model validation which
 * fields are required and which must look like an email address, and tell scaffolding which field
 * to hide.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models.Conference
{
    public class FunNight
    {
        /// <summary>
        /// Hidden from scaffolded views, so generated forms do not show the key.
        /// </summary>
        [ScaffoldColumn(false)]
        public int Id { get; set; }

        public string CyterelNumber { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        public string BadgeName { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string PostalCode { get; set; }
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public string EmergencyContactName { get; set; }
        public string EmergencyContactPhoneNumber { get; set; }
        public string AccessibilityRequirements { get; set; }
        public bool FirstCYTERELConference { get; set; }
        public bool Distribute { get; set; }
    }
}
