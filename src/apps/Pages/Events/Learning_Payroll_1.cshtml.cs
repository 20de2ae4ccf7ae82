/*
 * Razor page that registers a person for an on-demand payroll seminar. A valid posted form is
 * turned away if its email is already stored or if the Event table holds 100 or more rows.
 * Otherwise the names are title-cased, the row is saved and a confirmation email is sent. If
 * sending fails, the confirmation text is shown on the page instead of redirecting, so the
 * registrant still sees the access details.
 */
using System;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using MimeKit;
using MimeKit.Text;
using MailKit.Net.Smtp;

using apps.Context;
using apps.Models;

namespace apps.Pages.Events;

public class Learning_Payroll_1Model : PageModel
{
    private readonly CYTERELApplicationContext _context;

    /// <summary>
    /// This HTML is both the email body and the on-page fallback message, so any edit shows in both
    /// places.
    /// </summary>
    public string emailConfirmationText
    {
        get
        {
            return "<div><p><strong>Thank you for registering for the Learning Payroll I with the Example Training Association.</strong></p><p>This email is to provide you with the information on how to access your on-demand seminar that you have registered for.&nbsp;</p><p><strong>Seminar:\u202F</strong>Learning Payroll I presented to ELLAZO Canada</p><p><strong>Recording:\u202F</strong><a href='https://training.example/rec/share/RECORDING_ID'>https://training.example/rec/share/RECORDING_ID</a></p><p><strong>Access Passcode:\u202F</strong>PASSCODE_PLACEHOLDER&nbsp;</p><p><strong>To download the material:\u202F</strong><a href='https://files.example/materials'>Click here to download the materials: Learning Payroll I Master Book</a></p><p><strong>Latest Rate Sheet:</strong> Please <a href='https://training.example/media/rate-sheets-2023.pdf'>download this updated 2023 rate sheet</a> with your training material.&nbsp;</p></div>";
        }
    }

    public Learning_Payroll_1Model(CYTERELApplicationContext context) {
        _context = context;
    }

    [BindProperty]
    public GenericEvent? Event { get; set; }

    public void OnGet() {}

    public async Task<IActionResult> OnPostAsync() {
        if (!ModelState.IsValid || _context.Event == null || Event == null) {
            return Page();
        }

        // The duplicate check runs before the capacity check, so a registered email gets the
        // duplicate message even when the event is full.
        bool registered = IsRegistered(Event.Email);
        if (registered) {
            ViewData["Message"] = "<div class='alert alert-danger'><p class='text-center'>You have already registered for this event.</p></div>";

            return Page();
        } else if (IsFull()) {
            ViewData["Message"] = "<div class='alert alert-danger'><p class='text-center'>This event is now full.</p></div>";

            return Page();
        }

        // Format FirstName and LastName
        Event.FirstName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Event.FirstName!.ToLower());
        // As with FirstName, lowercasing first lets ToTitleCase handle all-caps input, so
        // "JEAN-PAUL" becomes "Jean-Paul". The ! assumes validation supplied both names.
        Event.LastName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Event.LastName!.ToLower());

        _context.Event.Add(Event);
        await _context.SaveChangesAsync();

        // The row is already saved at this point, so a failed email does not undo the
        // registration.
        if (SendEmail(Event.Email)) {
            return RedirectToPage("/ThankYou");
        } else {
            ViewData["Message"] = emailConfirmationText;

            return Page();
        }
    }

    public bool SendEmail(string emailAddress) {
        // Requests to localhost skip sending and report success, so local runs redirect as if mail
        // went out.
        if (HttpContext.Request.Host.Host == "localhost") {
            // For localhost, don't send an email.
            return true;
        }

        try {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("noreply@training.example"));
            message.To.Add(MailboxAddress.Parse(emailAddress));
            message.Subject = "CYTEREL: ELLAZO Event Confirmation";
            message.Body = new TextPart(TextFormat.Html) {
                Text = emailConfirmationText
            };

            using var smtp = new SmtpClient();
            // Host and port come from the Smtp settings; port 0 (none set) lets MailKit choose the
            // port from the socket option.
            smtp.Connect(MailSettings.Host ?? "smtp.mail.example", MailSettings.Port, MailKit.Security.SecureSocketOptions.Auto);
            smtp.Send(message);
            smtp.Disconnect(true);
            return true;
        } catch (Exception) {
            // Any failure while parsing the address, connecting or sending is returned as false
            // rather than thrown.
            return false;
        }
    }

    public bool IsRegistered(string email) {
        // Exact-equality match against every stored Event row.
        bool registered = _context.Event.Any(e => e.Email == email);

        return registered;
    }

    public bool IsFull() {
        int registrationCount = _context.Event.Count();
        // Capacity is 100, so once the table holds 100 rows every later attempt reports full.
        if (registrationCount >= 100) {
            return true;
        }

        return false;
    }
}
