/*
 * Team-of-the-year award page. A valid post adds the bound Team to TeamsOfTheYearAward and saves
 * it, then redirects to ThankYouGen, adding culture=fr unless the culture is "en" so the thank-you
 * page stays in French. Invalid input redisplays the form.
 */
using System.Globalization;
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class TeamOfTheYearPage : PageModel
{
    private readonly CYTERELApplicationContext _context;

    public TeamOfTheYearPage(CYTERELApplicationContext context)
    {
        _context = context;
    }

    public IActionResult OnGet()
    {
        return Page();
    }

    [BindProperty]
    public TeamOfTheYearAward Team { get; set; }

    public async Task<IActionResult> OnPostAsync()
    {
        if (!ModelState.IsValid)
        {
            return Page();
        }

        _context.TeamsOfTheYearAward.Add(Team);
        await _context.SaveChangesAsync();

        if (CultureInfo.CurrentCulture.Name == "en")
        {
            return RedirectToPage("./ThankYouGen");
        }

        return RedirectToPage("./ThankYouGen", new { culture = "fr" });


    }
}
