/*
 * Stores a speaker submitted through the form with Entity Framework, then redirects to a
 * culture-dependent thank-you page. The context comes from the constructor and is used only when
 * posting.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using apps.Context;
using System.Threading.Tasks;
using apps.Models.Conference;
using Microsoft.EntityFrameworkCore;
using System.Globalization;

namespace apps.Pages.Conference
{
    public class SpeakersModel : PageModel
    {

        private readonly apps.Context.CYTERELApplicationContext _context;

        public SpeakersModel(apps.Context.CYTERELApplicationContext context)
        {
            _context = context;
        }

        public void OnGet()
        {
        }

        [BindProperty]
        public Speaker Speaker { get; set; } = default!;

        public async Task<IActionResult> OnPostAsync()
        {
            // Invalid input or a missing set returns the same page without saving anything.
            if (!ModelState.IsValid || _context.Speakers == null || Speaker == null)
            {
                return Page();
            }

            _context.Speakers.Add(Speaker);
            await _context.SaveChangesAsync();


            CultureInfo culture = CultureInfo.CurrentCulture;
            // Exact match only: "en" leads to /ThankYou, while "en-CA" and every other culture
            // lead to /Merci.
            if (culture.Name == "en")
            {
                return RedirectToPage("/ThankYou");
            }
            return RedirectToPage("/Merci");
        }
    }
}
