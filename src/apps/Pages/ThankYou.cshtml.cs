/*
 * Thank-you page; its one property looks up a year-end session from the query string.
 */
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class ThankYouModel : PageModel
{

    public ThankYouModel(CYTERELApplicationContext context)
    {
        _context = context;
    }

    private readonly CYTERELApplicationContext _context;

    public IActionResult OnGet()
    {
        return Page();
    }

    
    [BindProperty]
    public YearEndSession YearEndSession {
        // Each read runs a new query: ?meeting=X yields the first session with Code X, while no
        // match or an empty key gives null.
        get {
            var sessionCode = HttpContext.Request.Query["meeting"].ToString();

            if(!string.IsNullOrEmpty(sessionCode)) {
                return _context.YearEndSessions.Where(y => y.Code == sessionCode).FirstOrDefault();
            }

            return null;
        }
    }

}
