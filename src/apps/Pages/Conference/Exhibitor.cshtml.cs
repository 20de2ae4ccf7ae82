/*
 * Saves a posted exhibitor through Entity Framework and then redirects to a thank-you page chosen
 * by the current culture. The injected context is used only in OnPostAsync.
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
    public class ExhibitorModel : PageModel
    {
        private readonly apps.Context.CYTERELApplicationContext _db;

        public ExhibitorModel(apps.Context.CYTERELApplicationContext db)
        {
            _db = db;
        }

        public void OnGet()
        {
        }

        [BindProperty]
        public Exhibitor Exhibitor { get; set; } = default!;

        public async Task<IActionResult> OnPostAsync()
        {
            // On failed validation or a missing set, the page is returned with nothing saved.
            if (!ModelState.IsValid || _db.Exhibitors == null || Exhibitor == null)
            {
                return Page();
            }

            _db.Exhibitors.Add(Exhibitor);
            await _db.SaveChangesAsync();


            CultureInfo culture = CultureInfo.CurrentCulture;
            // Only the exact name "en" goes to /ThankYou; "en-US" and every other culture go to
            // /Merci.
            if (culture.Name == "en")
            {
                return RedirectToPage("/ThankYou");
            }
            return RedirectToPage("/Merci");
        }
    }
}
