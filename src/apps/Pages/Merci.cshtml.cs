/*
 * Its handler does nothing; the view alone renders this page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace apps.Pages;

public class MerciModel : PageModel
{
    public void OnGet()
    {
        
    }
}
