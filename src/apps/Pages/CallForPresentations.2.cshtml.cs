/*
 * Razor page model for signed-in users that binds a terms-agreement checkbox from the posted form
 * and redisplays the page; the database context and user manager come in through constructor
 * injection.
 */
using apps.Areas.Identity.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.ComponentModel.DataAnnotations;

namespace apps.Pages
{
    [Authorize]
    public class CallForPresentationsModel : PageModel
    {
        private readonly apps.Data.Applicationdb _context;
        private readonly UserManager<apps.Areas.Identity.Data.AppsUser> _userManager;

        public CallForPresentationsModel(apps.Data.Applicationdb context, UserManager<AppsUser> userManager)
        {
            _context = context;
            _userManager = userManager;
        }

        /// <summary>
        /// Filled from the posted form before OnPost runs, and its validation attributes record
        /// their outcome in ModelState.
        /// </summary>
        [Required]
        [BindProperty]
        [MustBeEqualTo("IAgreeToT", ErrorMessage = "You must agree to terms.")]
        public bool IAgreeToTermsConditions { get; set; } = false;

        public IActionResult OnPost()
        {
            // On invalid input, Page() re-renders the form so the recorded validation messages can
            // be shown.
            if (!ModelState.IsValid)
            {
                return Page();
            }
            return Page(); 
        }
    }
}
