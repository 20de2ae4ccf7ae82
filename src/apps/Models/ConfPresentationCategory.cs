/*
 * Presentation category with a required Name, matching the Id and Name! columns of the
 * PresentationCategories table.
 */
using System.ComponentModel.DataAnnotations;

namespace apps.Models
{
    public class ConfPresentationCategory
    {
        [ScaffoldColumn(false)]
        public int Id { get; set; }
        [Required]
        public string Name { get; set; }
    }
}
