using apps.Context;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.ComponentModel.DataAnnotations;

namespace apps.Pages
{
    public class CallForPresentationsModel : PageModel
    {
        private readonly CYTERELApplicationContext _context;

        public CallForPresentationsModel(CYTERELApplicationContext context)
        {
            _context = context;
        }

        [BindProperty]
        public apps.Models.Presentation Presentation { get; set; }

        [BindProperty]
        public bool ShowMessage { get; set; }

        /// <summary>
        /// The box the view asks the speaker to tick; an unticked box fails the range and the
        /// form is shown again with the message beside it.
        /// </summary>
        [Required]
        [BindProperty]
        [Range(typeof(bool), "true", "true", ErrorMessage = "You must agree to terms.")]
        public bool IAgreeToTermsConditions { get; set; } = false;

        public IActionResult OnGet()
        {
            return Page();
        }

        /// <summary>
        /// Saves the proposal only when validation passes and both the set and the bound model
        /// exist. Otherwise the form is shown again with its errors.
        /// </summary>
        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid || _context.Presentations == null || Presentation == null)
            {
                return Page();
            }

            _context.Presentations.Add(Presentation);
            await _context.SaveChangesAsync();

            // Redirects after saving, so refreshing the thank-you page does not post the form
            // again.
            return RedirectToPage("/ThankYouCall");
        }
    }
}
