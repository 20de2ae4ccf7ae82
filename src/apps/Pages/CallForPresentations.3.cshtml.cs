/*
 * Serves a form page for submitting a speaker proposal and stores each valid submission as a
 * SpeakerProposal row. Model binding fills the bound properties from the posted form, and data
 * annotations check them before OnPost runs. OnPost copies the values into a new entity, saves it
 * through the injected ApplicationDbContext and answers with a JSON Base result. OnGet renders the
 * page only for users in the admin role. Failures during the save are logged and turned into an
 * error JSON result instead of an exception page.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;
using System.Threading.Tasks;
using apps.Models;
using ClosedXML.Excel;
using MailKit.Net.Smtp;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using MimeKit;

namespace apps.Pages
{
    public class CallForPresentationsModel : PageModel
    {
        /// <summary>
        /// Every bound field except Comments is required and capped at 255 characters; a missing or
        /// over-long value makes ModelState invalid, and OnPost stops before touching the database.
        /// </summary>
        [BindProperty]
        [Required]
        [StringLength(255)]
        [EmailAddress]
        public string Email { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string TelNo { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Name { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Cell { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Title { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Organization { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Industry { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string City { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Province { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Country { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string PastExperienceAsSpeaker { get; set; }

        /// <summary>
        /// Unlike the other required fields, ExpertLevel carries its own error message, shown when
        /// no value is chosen.
        /// </summary>
        [BindProperty]
        [Required(ErrorMessage = "Please select a value")]
        [StringLength(255)]
        public string ExpertLevel { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Women { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string Minority { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string SessionTitle { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string SessionLearning { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string SessionSummary { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string SessionFormat { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningObjective1 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningObjective2 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningObjective3 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningOutcome1 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningOutcome2 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string LearningOutcome3 { get; set; }

        [BindProperty]
        [Required]
        [StringLength(255)]
        public string SessionDescription { get; set; }
        [BindProperty]
        [Required]
        [StringLength(255)]
        public string PA { get; set; }

        /// <summary>
        /// Comments is the only optional field and allows up to 10000 characters, so a null value
        /// passes validation and is stored as given.
        /// </summary>
        [BindProperty]
        [StringLength(10000)]
        public string Comments { get; set; }

        private readonly ApplicationDbContext _context;

        /// <summary>
        /// The context comes from dependency injection and is used only by OnPost to add and save
        /// the proposal.
        /// </summary>
        public CallForPresentationsModel(ApplicationDbContext context)
        {
            _context = context;
        }

        // Razor Pages applies no [Authorize] on a handler method, so the admin role is checked here.
        public IActionResult OnGet()
        {
            // Anonymous users get a challenge, which normally sends them to sign in, while
            // signed-in users without the role get a forbidden result.
            if (!User.IsInRole(AuthorizationConstants.ADMIN_ROLE_NAME))
                return User.Identity.IsAuthenticated ? Forbid() : Challenge();
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            // An invalid post is answered with a redirect to this page instead of JSON, so the
            // browser issues a new GET and neither the validation messages nor the entered values
            // come back.
            if (!ModelState.IsValid)
                return RedirectToPage();
            // These two strings only label the entry that ErrorLog.Log writes if saving fails.
            string Module = "apps/Pages/CallForPresentations.cshtml.cs";
            string Function = "OnPost()";
            try
            {
                // Created and Modified come from two separate DateTime.Now reads in local time, so
                // they can differ by a few ticks.
                SpeakerProposal swt = new SpeakerProposal
                {
                    Email = Email,
                    TelNo = TelNo,
                    Name = Name,
                    Cell = Cell,
                    Title = Title,
                    Organization = Organization,
                    Industry = Industry,
                    City = City,
                    Province = Province,
                    Country = Country,
                    PastExperienceAsSpeaker = PastExperienceAsSpeaker,
                    ExpertLevel = ExpertLevel,
                    Women = Women,
                    Minority = Minority,
                    SessionTitle = SessionTitle,
                    SessionLearning = SessionLearning,
                    SessionSummary = SessionSummary,
                    SessionFormat = SessionFormat,
                    LearningObjective1 = LearningObjective1,
                    LearningObjective2 = LearningObjective2,
                    LearningObjective3 = LearningObjective3,
                    LearningOutcome1 = LearningOutcome1,
                    LearningOutcome2 = LearningOutcome2,
                    LearningOutcome3 = LearningOutcome3,
                    SessionDescription = SessionDescription,
                    PA = PA,
                    Comments = Comments,
                    Modified = DateTime.Now,
                    Created = DateTime.Now,
                    CreatedBy = User.Identity.Name
                };
                // Add only tracks the entity; the row is inserted when SaveChangesAsync runs, and
                // any failure there falls into the catch below.
                _context.SpeakerProposals.Add(swt);
                await _context.SaveChangesAsync();
                // CallBackFunction names the client function the response points to, alongside the
                // title and message to show.
                return new JsonResult(new Base { Success = true, CallBackFunction = "CallForPresentationsCallBack", Title = "Thanks!!", Message = "You speaker proposal has been submitted" });
            }
            catch (Exception ex)
            {
                // The exception message and stack trace are logged with the current user's name,
                // while the response below returns only a generic message.
                ErrorLog.Log(Module, Function, ex.Message, ex.StackTrace, false, User.Identity.Name);
                return new JsonResult(new Base { Success = false, Title = "Oops!!", Message = "An error occured while trying to submit the speaker proposal. If the error persists please contact us." });
            }
        }
    }
}
