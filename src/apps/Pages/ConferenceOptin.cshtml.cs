/*
 * Stores a conference opt-in. On a valid post the bound ConferenceOptin is added and saved, and
 * the browser goes to the general thank-you page. An invalid post, an absent set or an unbound
 * model redisplays the form with its errors.
 */
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages
{
    public class ConferenceOptinModel : PageModel
    {

        private readonly CYTERELApplicationContext _context;

        public ConferenceOptinModel(CYTERELApplicationContext context)
        {
            _context = context;
        }


        [BindProperty]
        public ConferenceOptin ConferenceOptin { get; set; }

        [BindProperty]
        public bool ShowMessage { get; set; }

        public IActionResult OnGet()
        {
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid || _context.ConferenceOptins == null || ConferenceOptin == null)
            {
                return Page();
            }

            _context.ConferenceOptins.Add(ConferenceOptin);
            await _context.SaveChangesAsync();

            return RedirectToPage("/ThankYouGen");
        }
    }
}
