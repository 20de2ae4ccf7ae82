/*
 * Shows a form on GET; on POST it inserts the form-bound Virtual record through the injected
 * context and redirects to the ThankYouCall page.
 */
using System;
using System.Threading.Tasks;
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System.Resources;
using System.ComponentModel.Design;

namespace apps.Pages
{
    public class ThoughtLeadershipModel : PageModel
    {
        private readonly apps.Context.CYTERELApplicationContext _context;

        public ThoughtLeadershipModel(apps.Context.CYTERELApplicationContext context)
        {
            _context = context;
        }

        [BindProperty]
        public Virtual Virtual { get; set; }
        [BindProperty]
        public bool ShowMessage { get; set; }

        public IActionResult OnGet()
        {
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Invalid input, a null Virtuals set or an unbound record re-renders the form with its
            // validation errors and saves nothing.
            if (!ModelState.IsValid || _context.Virtuals == null || Virtual == null)
            {
                return Page();
            }

            _context.Virtuals.Add(Virtual);
            await _context.SaveChangesAsync();

            // Redirecting after the save means a browser refresh repeats a GET rather than the
            // insert.
            return RedirectToPage("/ThankYouCall");
        }
    }
}
