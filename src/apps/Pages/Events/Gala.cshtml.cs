/*
 * Razor page that saves a posted gala form as a new Gala row and then redirects to a thank-you
 * page picked from the current culture name. Invalid input redisplays the form without saving.
 */
using System;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using apps.Context;
using apps.Models;

namespace apps.Pages.Events;

public class GalaModel : PageModel
{
    private readonly CYTERELApplicationContext _context;

    public GalaModel(CYTERELApplicationContext context)
    {
        _context = context;
    }

    public void OnGet()
    {
    }

    [BindProperty]
    public Gala? Gala { get; set; }

    public async Task<IActionResult> OnPostAsync()
    {
        if (!ModelState.IsValid || _context.Gala == null || Gala == null)
        {
            return Page();
        }

        _context.Gala.Add(Gala);
        await _context.SaveChangesAsync();

        // Only a culture named exactly "en" goes to /ThankYou. Any other name, such as "en-CA" or
        // "fr", goes to /Merci.
        if (System.Globalization.CultureInfo.CurrentCulture.Name == "en")
        {
            return RedirectToPage("/ThankYou");
        }
        else
        {
            return RedirectToPage("/Merci");
        }
    }
}
