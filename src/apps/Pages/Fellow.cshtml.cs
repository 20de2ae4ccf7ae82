/*
 * Fellow nomination page. A valid post saves the bound Fellow and redirects to the general
 * thank-you page, passing culture=fr for French requests so the query-string culture provider
 * renders that page in French. An invalid post redisplays the form.
 */
using System.Globalization;
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class FellowModelPage : PageModel
{
    private readonly CYTERELApplicationContext _db;

    public FellowModelPage(CYTERELApplicationContext db)
    {
        _db = db;
    }

    [BindProperty]
    public Fellow Fellow { get; set; }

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

        _db.Fellows.Add(Fellow);
        await _db.SaveChangesAsync();
        
        if (CultureInfo.CurrentCulture.Name == "en")
        {
            return RedirectToPage("./ThankYouGen");
        }

        return RedirectToPage("./ThankYouGen", new { culture = "fr" });

    }   

}
