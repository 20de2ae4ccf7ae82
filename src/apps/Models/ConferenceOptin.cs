/*
 * Records whether a named person opts in, with a required, email-format address and a creation
 * time taken from the server's local clock at construction and hidden from scaffolding.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class ConferenceOptin
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public bool OptIn { get; set; }
        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
