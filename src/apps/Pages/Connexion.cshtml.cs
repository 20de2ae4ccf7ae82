/*
 * Sign-up page for the financial fitness evaluator. A valid post saves the bound FitnessEvaluator,
 * then emails its details to two fixed recipients, and redisplays the page with ShowMessage set
 * instead of redirecting.
 */
using apps.Context;
using apps.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using MimeKit;
using MailKit.Net.Smtp;
using System.Globalization;

namespace apps.Pages
{
    public class SignupModel : PageModel
    {
        private readonly CYTERELApplicationContext _context;

        public SignupModel(CYTERELApplicationContext context)
        {
            _context = context;
        }

        [BindProperty]
        public bool ShowMessage { get; set; }
        public IActionResult OnGet()
        {
            return Page();
        }

        [BindProperty]
        public FitnessEvaluator FeSignup { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                return Page();
            }

            // The row is saved before any mail goes out, so an SMTP failure below still leaves the
            // sign-up stored; the exception is not caught here.
            _context.FitnessEvaluators.Add(FeSignup);
            await _context.SaveChangesAsync();

            // CREATE AND SEND AN EMAIL
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("noreply@memberorg.example"));
            message.To.Add(MailboxAddress.Parse("evaluator@memberorg.example"));
            message.To.Add(MailboxAddress.Parse("marketing@agency.example"));

            var subject = "Financial Fitness Evaluator Submission";

            // After request localization the culture name is only "en" or "fr", so every French
            // request gets the tagged subject.
            if (CultureInfo.CurrentCulture.Name == "fr")
            {
                subject = "Financial Fitness Evaluator Submission FRENCH";
            }

            var body = "<p>The following was submitted through the financial fitness evaluator signup form:</p>";
            // Each text field is HTML-encoded because the body is sent as HTML; the consent flag
            // and the date are formatted by interpolation.
            body += "<p>Full Name: " + System.Net.WebUtility.HtmlEncode(FeSignup.FullName) + "</p>";
            body += "<p>Organization: " + System.Net.WebUtility.HtmlEncode(FeSignup.Organization) + "</p>";
            body += "<p>Email: " + System.Net.WebUtility.HtmlEncode(FeSignup.Email) + "</p>";
            body += $"<p>Consent: {FeSignup.CASLConsent}</p>";
            body += $"<p>Created Date: {FeSignup.CreatedDate}</p>";
            
            message.Subject = subject;
            message.Body = new TextPart(MimeKit.Text.TextFormat.Html) { Text = body };

            using(var emailClient = new SmtpClient())
            {
                emailClient.Connect(MailSettings.Host ?? "smtp.mailrelay.example", MailSettings.Port);
                emailClient.Send(message);
                emailClient.Disconnect(true);

                // Set only after the mail is sent. Returning Page() instead of redirecting keeps
                // the posted values bound for the view.
                this.ShowMessage = true;
                return Page();
            }
                        
        }

    }
}
