/*
 * Describes one virtual PD offering with a required title, a format, an optional start date that
 * stays null when unset, and a link stored as plain text.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class VirtualPD
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string Title { get; set; }
        public string Description { get; set; }
        public Format Format { get; set; }
        public DateTime? StartDate { get; set; }
        public string Link { get; set; }
    }
}
