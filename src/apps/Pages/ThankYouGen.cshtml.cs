/*
 * Shared thank-you page for several forms; its handler does nothing.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class ThankYouGenModel : PageModel
{
    public void OnGet()
    {
        
    }
}
