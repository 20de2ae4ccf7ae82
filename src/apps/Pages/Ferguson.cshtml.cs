/*
 * Stores a Ferguson submission. An invalid post redisplays the form with its errors. A valid one
 * is saved, then redirects to ThankYouGen, adding culture=fr for non-English requests, as in
 * ThankYouGen?culture=fr, so the next request stays in French.
 */
using System.Globalization;
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class FergusonModelPage : PageModel
{
    private readonly CYTERELApplicationContext _db;

    public FergusonModelPage(CYTERELApplicationContext db)
    {
        _db = db;
    }

    [BindProperty]
    public Ferguson Ferguson { get; set; }

    public IActionResult OnGet()
    {
        return Page();
    }

    public async Task<IActionResult> OnPostAsync()
    {
        if (!ModelState.IsValid)
        {
            return Page();
        }

        _db.Fergusons.Add(Ferguson);
        await _db.SaveChangesAsync();

        if (CultureInfo.CurrentCulture.Name == "en")
        {
            return RedirectToPage("./ThankYouGen");
        }

        return RedirectToPage("./ThankYouGen", new { culture = "fr" });


    }
}
