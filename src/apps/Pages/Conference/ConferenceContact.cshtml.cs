/*
 * Emails the posted contact form to the help desk as HTML through MailKit and stores an alert div
 * in ViewData["confirmation"]. OnPost builds the message from the five bound fields, connects,
 * sends, then picks English or French success text; any exception in that sequence leaves an error
 * alert instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using MimeKit;
using System;
using System.Globalization;
using System.Net;
using System.Net.Mail;

namespace apps.Pages.Conference
{
    public class ConferenceContactModel : PageModel
    {

        [BindProperty]
        public string First { get; set; }

        [BindProperty]
        public string Last { get; set; }

        [BindProperty]
        public string Email { get; set; }

        [BindProperty]
        public string Phone { get; set; }

        [BindProperty]
        public string Message { get; set; }


        public void OnGet()
        {
        }


        /// <summary>
        /// Returns void, so the same page renders again after the post, with the outcome carried
        /// only in ViewData.
        /// </summary>
        public void OnPost()
        {
            try
            {
                MimeMessage message = new MimeMessage();
                message.From.Add(MailboxAddress.Parse("noreply@conference-site.example"));
                message.To.Add(MailboxAddress.Parse("helpdesk@conference-site.example"));
                message.Subject = "Help Request: Conference Help Desk Request from " + First + " " + Last;

                // Each field is HTML-encoded because the body is sent as HTML, so typed markup
                // such as <b> appears as text; a null field gives an empty paragraph.
                var bodyContent = $"<p>First Name: {WebUtility.HtmlEncode(First)}</p>" +
                                  $"<p>Last Name: {WebUtility.HtmlEncode(Last)}</p>" +
                                  $"<p>Email: {WebUtility.HtmlEncode(Email)}</p>" +
                                  $"<p>Phone: {WebUtility.HtmlEncode(Phone)}</p>" +
                                  $"<p>Message: {WebUtility.HtmlEncode(Message)}</p>";

                // Set the body of the message
                message.Body = new TextPart(MimeKit.Text.TextFormat.Html)
                {
                    Text = bodyContent
                };

                using (var client = new MailKit.Net.Smtp.SmtpClient())
                {
                    // Host and port come from the Smtp settings; port 0 (none set) lets MailKit
                    // choose the port from its secure-socket options.
                    client.Connect(MailSettings.Host ?? "smtp.mailrelay.example", MailSettings.Port);
                    // If Connect or Send throws, the using block still disposes the client and
                    // control jumps to the catch, so the success text is never set.
                    client.Send(message);
                    client.Disconnect(true);

                    // Determine success message based on culture
                    System.Globalization.CultureInfo culture = CultureInfo.CurrentCulture;
                    string successMessage = "";
                    // Contains matches any culture name with "fr" in it, so "fr" and "fr-CA" both
                    // get French; every other culture gets English.
                    if (culture.Name.Contains("fr"))
                    {
                        successMessage = "<div class='alert alert-success'><p class='text-center'><p>Votre message a &eacute;t&eacute; envoy&eacute; avec succ&egrave;s. Nous essaierons de r&eacute;soudre votre probl&egrave;me le plus rapidement possible.</p></p></div>";
                    }
                    else
                    {
                        successMessage = "<div class='alert alert-success'><p class='text-center'>Your message has been successfully sent. We will try to address your issue promptly.</p></div>";
                    }

                    ViewData["confirmation"] = successMessage;
                }
            }
            catch (Exception e)
            {
                // The exception text is encoded because it is placed inside HTML markup.
                ViewData["confirmation"] = "<div class='alert alert-danger'><p class='text-center'>" + WebUtility.HtmlEncode(e.Message) + "</p></div>";
            }


        }



    }
}
