/*
 * Confirmation page after a presentation is submitted; its handler does nothing.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class ThankYouCallModel : PageModel
{
    public void OnGet()
    {
        
    }
}
