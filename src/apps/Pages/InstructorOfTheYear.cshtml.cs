/*
 * Instructor-of-the-year nomination page, a partial class whose constructor also keeps the user
 * context in _users. A valid post saves the bound InstructorOfTheYear, then sends English visitors
 * to ThankYou and everyone else to the separate Merci page. Invalid input, an absent set or an
 * unbound model redisplays the form.
 */
using System.Globalization;
using apps.Context;
using apps.Data;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages
{
    public partial class InstructorOfTheYearModel : PageModel
    {
        private readonly CYTERELApplicationContext _context;

        public InstructorOfTheYearModel(CYTERELApplicationContext context, ApplicationDbContext users)
        {
            _context = context;
            _users = users;
        }


        public void OnGet()
        {
        }

        [BindProperty]
        public InstructorOfTheYear InstructorOfTheYear { get; set; }

        [BindProperty]
        public bool IsOther { get; set; }


        public async Task<IActionResult> OnPostAsync()
        {
          if (!ModelState.IsValid || _context.InstructorOfTheYear == null || InstructorOfTheYear == null)
            {
                return Page();
            }

            _context.InstructorOfTheYear.Add(InstructorOfTheYear);
            await _context.SaveChangesAsync();

            if (CultureInfo.CurrentCulture.Name == "en")
            {
              return RedirectToPage("./ThankYou");
            }

            return RedirectToPage("./Merci");

        }
    }
}
