/*
 * Handles a single-step year-end session registration. OnPostAsync appends a fixed domain to the
 * entered email and its copy, then checks their format, that they match, and that the address has
 * no earlier registration. It copies the chosen session's dates onto the registration and saves
 * it. After saving it counts the meeting's registrations, marks the session Closed and mails a
 * notice once a cap is reached, emails the registrant a confirmation in English or French, and
 * redirects by culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using apps.Context;
using apps.Models;
using MailKit;
using MailKit.Net.Smtp;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using System.Globalization;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Builder;

namespace apps.Pages
{
    public class YearEndModel : PageModel
    {
        /// <summary>
        /// Injected database context, used by every query and save on this page.
        /// </summary>
        private readonly apps.Context.CYTERELApplicationContext _context;
        /// <summary>
        /// Backing field rewritten on every read of IsAdmin, so it holds no state between reads.
        /// </summary>
        private bool _isAdmin;

        public YearEndModel(apps.Context.CYTERELApplicationContext context)
        {
            _context = context;
        }

        public bool IsAdmin
        {
            get
            {
                // Recomputed from the raw query string on each read: any substring admin=true
                // turns it on, so ?admin=true and ?xadmin=trueish both give true, while no query
                // string gives false.
                _isAdmin = false;
                if (Request.QueryString.HasValue)
                {
                    var query = Request.QueryString.Value;
                    if (!string.IsNullOrEmpty(query))
                    {
                        if (query.Contains("admin=true"))
                        {
                            _isAdmin = true;
                        }
                        else
                        {
                            _isAdmin = false;
                        }
                    }
                }

                return _isAdmin;
            }

        }

        /// <summary>
        /// Bound on POST from the form; OnGet leaves it null.
        /// </summary>
        [BindProperty]
        public YearEnd YearEnd { get; set; }

        /// <summary>
        /// Each read runs a fresh database query ordered by start date, so repeated reads in one
        /// view repeat the query.
        /// </summary>
        [BindProperty]
        public List<YearEndSession> YearEndSessions => _context.YearEndSessions.OrderBy(s => s.StartDate).ToList();

        public IActionResult OnGet()
        {
            return Page();
        }

        /// <summary>
        /// Compares the two addresses after trimming and lower-casing, so " A@x " and "a@x" count
        /// as equal; both already carry the appended domain when this runs.
        /// </summary>
        protected bool EmailIsOk(YearEnd ye)
        {
            if (ye.Email.Trim().ToLower() == ye.VerifyEmail.Trim().ToLower())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Matches any stored registration with the same trimmed, lower-cased email, whatever
        /// meeting it is for, so each address may register only once in total.
        /// </summary>
        protected bool IsAlreadyRegistered(YearEnd ye)
        {
            YearEnd yearEnd = _context.YearEnds.Where(y => y.Email.Trim().ToLower() == ye.Email.Trim().ToLower()).FirstOrDefault();
            if (yearEnd != null)
            {
                return true;
            }
            return false;
        }
        protected bool IsValidEmailAddress(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        public async Task<IActionResult> OnPostAsync()
        {

            // Stops on invalid model state or a missing registration, redisplaying the form with
            // its errors before any email is changed.
            if (!ModelState.IsValid || _context.YearEnds == null || YearEnd == null)
            {
                return Page();
            }

            // A fixed domain is appended to both fields, so a user who types jsmith ends up with
            // jsmith@ plus that domain; every later check sees the suffixed value.
            YearEnd.Email = YearEnd.Email + "@prirorio.example";
            YearEnd.VerifyEmail = YearEnd.VerifyEmail + "@prirorio.example";
            //validating email
            if (!IsValidEmailAddress(YearEnd.Email))
            {
                ModelState.AddModelError("YearEnd.Email", "Please enter a valid email address");
                return Page();
            }

            if (!IsValidEmailAddress(YearEnd.VerifyEmail))
            {
                ModelState.AddModelError("YearEnd.VerifyEmail", "Please enter a valid email address");
                return Page();
            }

            // Matching is checked only after both addresses parse, so a format error is reported
            // first; the duplicate check comes last.
            if (!EmailIsOk(YearEnd))
            {
                ModelState.AddModelError("YearEnd.VerifyEmail", "Emails do not match");
                return Page();
            }

            if (IsAlreadyRegistered(YearEnd))
            {
                ModelState.AddModelError("YearEnd.Email", "You have already registered for a session. Only one registration is allowed.");
                return Page();
            }

            // Start and end dates come from the session whose code equals the chosen meeting.
            Dictionary<string,string> dateDict = GetDates(YearEnd.Meeting);
            YearEnd.StartDate = dateDict["StartDate"];
            YearEnd.EndDate = dateDict["EndDate"];

            // A null or empty manager name is stored as an empty string.
            if (string.IsNullOrEmpty(YearEnd.ManagerName))
            {
                YearEnd.ManagerName = "";
            }
            // A missing number is stored as 0 rather than null.
            if (!YearEnd.CyterelNumber.HasValue)
            {
                YearEnd.CyterelNumber = 0;
            }

            // Saved before counting, so the count below already includes this registration.
            _context.YearEnds.Add(YearEnd);
            await _context.SaveChangesAsync();

            // Counts every registration for this meeting, loading them into memory to take the
            // count.
            List<YearEnd> ltyearends = _context.YearEnds.Where(y => y.Meeting == YearEnd.Meeting).ToList();
            int max = 0;
            // YER0002 is capped at 76 and every other meeting at 75.
            if (YearEnd.Meeting == "YER0002") { max = 76; } else { max = 75; }; 
            // YER0010 and YER0011 are never closed. Because the test is greater-or-equal, the
            // registration that reaches the cap closes the session, and each later one for that
            // meeting repeats the update and the notice.
            if (ltyearends.Count >= max && (YearEnd.Meeting != "YER0010" && YearEnd.Meeting != "YER0011"))
            {
                // Updating registration status to "Closed".
                var list = _context.YearEndSessions.Where(y => y.Code == YearEnd.Meeting).ToList();
                // Every session row sharing the code is set to Closed, then all are saved in one
                // call.
                foreach (var item in list)
                {
                    item.RegistrationStatus = "Closed";
                    _context.YearEndSessions.Update(item);
                }
                await _context.SaveChangesAsync();

                // Sends immediately; an SMTP failure here propagates out of the handler after both
                // saves have happened.
                NotifyFull(YearEnd);
            }

            // Uses the bound YearEnd's suffixed email as the recipient.
            SendConfirmation();
            // Only a culture named exactly en goes to Thankyou with the meeting; any other name,
            // including en-CA, goes to Merci with str and cul=fr.
            if (CultureInfo.CurrentCulture.Name == "en")
            {
                return RedirectToPage("/Thankyou", new { meeting = YearEnd.Meeting });
            }
            else
                return RedirectToPage("/Merci", new { str = YearEnd.Meeting, cul="fr" });
        }
        /// <summary>
        /// Returns StartDate and EndDate formatted yyyy-MM-dd from the first session with that
        /// code; with no match the dictionary comes back empty.
        /// </summary>
        public Dictionary<string, string> GetDates(string str)
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
            var ys = _context.YearEndSessions.Where(y => y.Code == str).FirstOrDefault();
            if(ys!=null)
            {
                list.Add("StartDate", ys.StartDate.ToString("yyyy-MM-dd"));
                list.Add("EndDate", ys.EndDate.ToString("yyyy-MM-dd"));
            }

            return list;
        }
        //Sending confirmation email
        public void SendConfirmation()
        {
            // Skips sending entirely when the request host equals localhost exactly; the
            // comparison is case-sensitive, so any other host name, even LOCALHOST, sends.
            if (!Request.Host.Host.Equals("localhost"))
            {
                //email confirmation
                MimeMessage message = new MimeMessage();
                message.From.Add(MailboxAddress.Parse("noreply@northwind.example"));
                message.To.Add(MailboxAddress.Parse(YearEnd.Email));
                string subject = "";
                string body = "";
                // Culture name en selects the English subject and body; every other culture gets
                // the French text, matching the redirect choice in OnPostAsync.
                if (CultureInfo.CurrentCulture.Name == "en")
                {
                    subject = "2024 Legislative Updates Training Session with Northwind Learning Society / PRIRORIO";
                    body += "<p><em>Thank you for selecting your 2024 Legislative Updates (Year-End &amp; New Year) training session with the Northwind Learning Society. </em><strong><em>You will now be registered!</em></strong>&nbsp;</p>\r\n" +
                "<p><strong>How to access your live, virtual seminar</strong>:&nbsp;</p>\r\n" +
                "<ul>\r\n" +
                "<li>Within one week\u202F(5 business days)\u202Fof filling out this form,\u202Fyou will receive an outlook calendar\u202Finvite to the session that you selected. Please accept this invite.&nbsp;</li>\r\n" +
                "<li><strong>Please block your calendar</strong> for the day you registered to avoid any future conflicts.&nbsp;</li>\r\n" +
                "<li>On October 28th, a link to download the seminar training materials will be added to your invite along with the login information/zoom link for your session will be added to the invite.&nbsp;</li>\r\n" +
                "<li><strong>Reminder:</strong> You must log into the zoom session with your PRIRORIO email address.&nbsp;</li>\r\n" +
                "<li>Please note: If you are unable to attend the session\u202Fthat you have selected,\u202F<strong>you will receive the session recording to access.</strong>&nbsp;</li>\r\n" +
                "</ul>\r\n" +
                "<p><strong>How to access your on-demand seminar:</strong>&nbsp;</p>\r\n" +
                "<ul>\r\n" +
                "<li>You will receive the login information\u202Fand password to access your session on <strong>November 12</strong><strong>th</strong><strong>.</strong>\u202F&nbsp;</li>\r\n" +
                "<li>If you register for a session <strong>after</strong> November 12th, you will receive the login information\u202Fwithin 5 business days\u202Fafter submitting your selection.&nbsp;&nbsp;</li>\r\n" +
                "<li><strong>Please block your calendar accordingly</strong>&nbsp;</li>\r\n" +
                "<li>If you do not receive your login information, please check your email SPAM folder first. If it's not there, please contact\u202FJordan: <a href=\"mailto:jordan.lee@prirorio.example\">jordan.lee@prirorio.example</a>&nbsp;(or if you are a Service HRO Associate please email <a href=\"mailto:HROYE@prirorio.example\">HROYE@prirorio.example</a>).&nbsp;</li>\r\n" +
                "<li><strong>Reminder</strong>: You must log in the zoom session with your PRIRORIO email address.</li>\r\n" +
                "</ul>\r\n" +
                "<p><strong>Session Change Requests:</strong>&nbsp;</p>\r\n" +
                "<ul>\r\n" +
                "<li>You will receive a recording of any live, virtual seminar you are registered for, even if you cannot attend.&nbsp;&nbsp;</li>\r\n" +
                "<li>If you have registered for the on-demand option, you will be able to access this recording from November 12th to April 11th.&nbsp;&nbsp;</li>\r\n" +
                "<li>If you still wish to cancel, change or switch your session date or format, please fill out and submit\u202Fthis form:&nbsp;<a href=\"https://forms.office.com/Pages/ResponsePage.aspx?id=FORM_ID\">YE24-CYTEREL Legislative Update: Year-End and New Year Change request form</a>.</li>\r\n" +
                "</ul>\r\n" +
                "<p><em>Thank you for submitting your information and we hope that you enjoy your session!</em>&nbsp;</p>";
                }
                else
                {
                    subject = "Derniers changements législatifs 2024 : Séance de formation de la Société Northwind / PRIRORIO";
                    body += "<p><em>Merci d&rsquo;avoir choisi votre s&eacute;ance de formation sur les mises &agrave; jour l&eacute;gislatives de 2024 (fin d&rsquo;ann&eacute;e et nouvelle ann&eacute;e) de la Soci&eacute;t&eacute; Northwind. Votre inscription est r&eacute;ussie!</em>&nbsp;</p>\r\n" +
"<p>Comment acc&eacute;der au s&eacute;minaire virtuel en direct\u202F:&nbsp;</p>\r\n" +
"<ul>\r\n" +
"<li>Dans la semaine (cinq\u202Fjours ouvrables) suivant l&rsquo;envoi de ce formulaire, vous recevrez une invitation Outlook &agrave; la s&eacute;ance de votre choix. Veuillez accepter cette invitation.&nbsp;</li>\r\n" +
"<li>Bloquez du temps dans votre calendrier selon le jour de la s&eacute;ance afin d&rsquo;&eacute;viter tout futur conflit.&nbsp;</li>\r\n" +
"<li>Le 28\u202Foctobre, un lien permettant de t&eacute;l&eacute;charger le contenu de formation sera ajout&eacute; &agrave; votre invitation, ainsi que les renseignements de connexion et le lien Zoom de la s&eacute;ance.&nbsp;</li>\r\n" +
"<li>Rappel\u202F: Vous devez vous connecter &agrave; Zoom avec votre adresse de courriel PRIRORIO.&nbsp;</li>\r\n" +
"<li>Notez que si vous ne pouvez pas assister &agrave; la s&eacute;ance que vous avez choisie, vous recevrez quand m&ecirc;me l&rsquo;enregistrement de la s&eacute;ance.&nbsp;</li>\r\n" +
"</ul>\r\n" +
"<p>Comment acc&eacute;der au s&eacute;minaire sur demande\u202F:&nbsp;</p>\r\n" +
"<ul>\r\n" +
"<li>Vous recevrez les renseignements de connexion et le mot de passe pour acc&eacute;der &agrave; la s&eacute;ance le 12\u202Fnovembre.\u202F&nbsp;</li>\r\n" +
"<li>Si vous vous inscrivez &agrave; une s&eacute;ance apr&egrave;s le 12\u202Fnovembre, vous recevrez les renseignements de connexion dans les cinq\u202Fjours ouvrables suivant votre choix de s&eacute;minaire.&nbsp;&nbsp;</li>\r\n" +
"<li>Veuillez bloquer du temps en cons&eacute;quence dans votre calendrier.&nbsp;</li>\r\n" +
"<li>Si vous n&rsquo;avez pas re&ccedil;u vos renseignements de connexion, v&eacute;rifiez d&rsquo;abord votre dossier de courrier ind&eacute;sirable. Si le courriel ne s&rsquo;y trouve pas, communiquez avec Jordan\u202F: <a href=\"mailto:jordan.lee@prirorio.example\">jordan.lee@prirorio.example</a> (si vous &ecirc;tes un collaborateur du service d&rsquo;impartition des ressources humaines, &eacute;crivez &agrave; <a href=\"mailto:HROYE@prirorio.example\">HROYE@prirorio.example</a>)&nbsp;&nbsp;</li>\r\n" +
"<li>Rappel\u202F: Vous devez vous connecter &agrave; Zoom avec votre adresse de courriel PRIRORIO.&nbsp;</li>\r\n" +
"</ul>\r\n" +
"<p>Demandes de changement de s&eacute;ance\u202F:&nbsp;</p>\r\n" +
"<ul>\r\n" +
"<li>Vous recevrez un enregistrement du s&eacute;minaire virtuel en direct auquel vous &ecirc;tes inscrit, m&ecirc;me si vous ne pouvez pas y assister.&nbsp;&nbsp;</li>\r\n" +
"<li>Si vous avez choisi l&rsquo;option sur demande, vous pourrez acc&eacute;der &agrave; l&rsquo;enregistrement du 12\u202Fnovembre au 11\u202Favril.&nbsp;&nbsp;</li>\r\n" +
"<li>Si vous souhaitez annuler ou modifier la date ou le format de votre s&eacute;ance, veuillez remplir et soumettre le formulaire PRIRORIO suivant\u202F:<a href=\"https://forms.office.com/Pages/ResponsePage.aspx?id=FORM_ID\"> Mise &agrave; jour l&eacute;gislative\u202F2024 de la Soci&eacute;t&eacute; Northwind\u202F: Formulaire de demande de changement (fin d&rsquo;ann&eacute;e et nouvelle ann&eacute;e)</a>&nbsp;</li>\r\n" +
"</ul>\r\n" +
"<p><em>Merci d&rsquo;avoir soumis vos renseignements et bonne s&eacute;ance!</em>&nbsp;</p>";
                }

                // The body is sent as HTML only, with no plain-text alternative.
                message.Subject = subject;
                message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
                {
                    Text = body,
                };
                // send email
                using (var smtp = new MailKit.Net.Smtp.SmtpClient())
                {
                    // Falls back to a fixed host when MailSettings.Host is null, and the Auto
                    // socket option lets MailKit choose TLS from the port. Connect, Send and
                    // Disconnect block the request thread. Any exception propagates to
                    // OnPostAsync, which has no catch, after the registration is already saved.
                    smtp.Connect(MailSettings.Host ?? "smtp.mailhost.example", MailSettings.Port, MailKit.Security.SecureSocketOptions.Auto);
                    smtp.Send(message);
                    smtp.Disconnect(true);
                }
            }
        }
        /// <summary>
        /// Sends the full-session notice to one fixed recipient with the meeting code in subject
        /// and body; unlike SendConfirmation it has no localhost check.
        /// </summary>
        public void NotifyFull(YearEnd ye)
        {
            string subject = "Event " + ye.Meeting + " is full";
            string body = "Event " + ye.Meeting + " is full. Double check it.";
            MimeMessage message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("noreply@northwind.example"));
            message.To.Add(MailboxAddress.Parse("alex.morgan@northwind.example"));
            message.Subject = subject;
            message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
            {
                Text = body,
            };
            using (var smtp = new MailKit.Net.Smtp.SmtpClient())
            {
                // Same connection pattern as SendConfirmation: fallback host, automatic TLS
                // choice, connect, send, disconnect.
                smtp.Connect(MailSettings.Host ?? "smtp.mailhost.example", MailSettings.Port, MailKit.Security.SecureSocketOptions.Auto);
                smtp.Send(message);
                smtp.Disconnect(true);
            }
        }
    }

}
