/*
 * Holds one gala entry with required position and attendee text and optional payment, location and
 * shirt-size fields.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class Gala
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so an unanswered question stays null instead of becoming false.
        /// </summary>
        public bool? Volunteer { get; set; }
        [Required]
        public string Position { get; set; }
        public string Payment { get; set; }
        [Required]
        public string Attendee { get; set; }
        public string Location { get; set; }
        public string pShirtSize { get; set; }
        public string vShirtSize { get; set; }
        /// <summary>
        /// Validation rejects values longer than eight characters; the other two shirt-size fields
        /// carry no limit.
        /// </summary>
        [StringLength(8)]
        public string tShirtSize { get; set; }
        public bool Participated { get; set; }
    }
}
