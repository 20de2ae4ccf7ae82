/*
 * Evaluator sign-up page. A valid post saves the bound FitnessEvaluator, emails its details to a
 * single fixed recipient, and redisplays the page with ShowMessage set rather than redirecting.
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
    public class ConnexionModel : PageModel
    {
        private readonly CYTERELApplicationContext _context;

        public ConnexionModel(CYTERELApplicationContext context)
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

            _context.FitnessEvaluators.Add(FeSignup);
            // Saving comes first, so if the mail step throws, the stored row remains and the
            // exception propagates to the app's error handling.
            await _context.SaveChangesAsync();

            //CREATE AND SEND AN EMAIL
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("noreply@memberorg.example"));
            message.To.Add(MailboxAddress.Parse("evaluator@memberorg.example"));

            var subject = "Financial Fitness Evaluator Submission";

            // Request localization leaves the name as "en" or "fr", so this matches every French
            // request.
            if (CultureInfo.CurrentCulture.Name == "fr")
            {
                subject = "Financial Fitness Evaluator Submission FRENCH";
            }

            var body = "<p>The following was submitted through the financial fitness evaluator signup form:</p>";
            // Fields are HTML-encoded because the body is HTML; consent and date are formatted
            // with the current culture by interpolation.
            body += "<p>Full Name: " + System.Net.WebUtility.HtmlEncode(FeSignup.FullName) + "</p>";
            body += "<p>Organization: " + System.Net.WebUtility.HtmlEncode(FeSignup.Organization) + "</p>";
            body += "<p>Email: " + System.Net.WebUtility.HtmlEncode(FeSignup.Email) + "</p>";
            body += $"<p>Consent: {FeSignup.CASLConsent}</p>";
            body += $"<p>Created Date: {FeSignup.CreatedDate}</p>";

            message.Subject = subject;
            message.Body = new TextPart(MimeKit.Text.TextFormat.Html) { Text = body };

            using(var emailClient = new SmtpClient())
            {
                // The host falls back to a fixed relay when Smtp:Host is unset; the port is
                // whatever Program read, which is 0 when unset.
                emailClient.Connect(MailSettings.Host ?? "smtp.mailrelay.example", MailSettings.Port);
                emailClient.Send(message);
                emailClient.Disconnect(true);

                this.ShowMessage = true;
                return Page();
            }
            
        }

    }
}
