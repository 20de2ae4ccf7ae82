/*
 * Combines a session's title and code with the YearEnd registration fields. It carries no
 * validation attributes, so nothing here is required or format-checked; CreatedDate still defaults
 * to construction time.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class YearEndViewModel
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public string Meeting { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
        public string Email { get; set; }
        public int? CyterelNumber { get; set; }
        public string Department { get; set; }
        public string ManagerName { get; set; }
        /// <summary>
        /// Session dates stay as strings, matching YearEnd.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool HaveAttendedPreviousSession { get; set; }
        public bool WouldLikeRecording { get; set; }
        public bool CanSolicit { get; set; }
        public bool WillNotShare { get; set; }
        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
