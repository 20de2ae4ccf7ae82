/*
 * Mails the membership office about a possible duplicate application. Most bound string fields
 * have getters that prefer a non-empty query-string value, so a link can prefill the form and that
 * value also wins over what is posted; PostalCode reads the key "Postal". OnPost builds an HTML
 * body from the fields, sends it over SMTP and puts an alert in ViewData["confirmation"]. The
 * alert is in French or English, or shows the exception's message if anything fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using MimeKit;
using MailKit.Net.Smtp;
using System.Globalization;

namespace apps.Pages;

public class ContactModel : PageModel
{
    /// <summary>
    /// Values from model binding or assignment; each one is returned only when its query key is
    /// missing or empty.
    /// </summary>
    private string _first, _last, _email, _phone, _postal, _payrollRep;

    [BindProperty]
    public string First { 
        get {
            // Example: with ?First=Ann in the URL and Bob posted, First reads Ann; with no First
            // key, or an empty one, it reads Bob.
            if(string.IsNullOrEmpty(Request.Query["First"])) { 
                return _first;
            }
            return Request.Query["First"];
        }
        set {
            _first = value;
        }
    }

    [BindProperty]
    public string Last { 
        get {
            if(string.IsNullOrEmpty(Request.Query["Last"])) { 
                return _last;
            }
            return Request.Query["Last"];
        }
        set {
            _last = value;
        }
     }

    [BindProperty]
    public string Email { 
        get {
            if(string.IsNullOrEmpty(Request.Query["Email"])) { 
                return _email;
            }
            return Request.Query["Email"];
        }
        set {
            _email = value;
        }
     }

    [BindProperty]
    public string Phone { 
        get {
            if(string.IsNullOrEmpty(Request.Query["Phone"])) { 
                return _phone;
            }
            return Request.Query["Phone"];
        }
        set {
            _phone = value;
        }
     }

    [BindProperty]
    public string PostalCode { 
        get {
            // The query key here is "Postal", not the property name.
            if(string.IsNullOrEmpty(Request.Query["Postal"])) { 
                return _postal;
            }
            return Request.Query["Postal"];
        }
        set {
            _postal = value;
        }
     }

    [BindProperty]
    public string ApplicationType { 
        get; set;
     } = string.Empty;

    /// <summary>
    /// An int, so an absent or unparseable field leaves 0, which the email then shows.
    /// </summary>
    [BindProperty]
    public int CYTERELNumber { get; set; }

    [BindProperty]
    public string PayrollRep { 
        get {
        if(string.IsNullOrEmpty(Request.Query["PayrollRep"])) {
            return _payrollRep;
        }
        return Request.Query["PayrollRep"];
        }
        set {
            _payrollRep = value;
        }
    }

    public void OnGet()
    {

    }

    public void OnPost()
    {
        try
        {
            //Initialize
            var message = new MimeMessage();

            //create and mail an email
            message.From.Add(MailboxAddress.Parse("noreply@memberorg.example"));
            message.To.Add(MailboxAddress.Parse("membership@memberorg.example"));

            message.Subject = "Possible duplicate on membership application form";

            // First and Last are encoded once and reused in both the sentence and the list; every
            // string field goes through HtmlEncode because the body is HTML.
            var first = System.Net.WebUtility.HtmlEncode(First);
            var last = System.Net.WebUtility.HtmlEncode(Last);

            var body = $"<p>An error has occurred with with a membership application for {first} {last}.</p>";
            body += $"<p>Contact details are: </p>";
            body += $"<ul>";
            body += $"<li>Payroll Representative CYTEREL Number {System.Net.WebUtility.HtmlEncode(PayrollRep)}</li>";
            body += $"<li>CYTEREL Number: {CYTERELNumber}</li>";
            body += $"<li>First: {first}</li>";
            body += $"<li>Last: {last}</li>";
            body += $"<li>Email: {System.Net.WebUtility.HtmlEncode(Email)}</li>";
            body += $"<li>Phone: {System.Net.WebUtility.HtmlEncode(Phone)}</li>";                        
            body += $"</ul>";

            message.Body = new TextPart(MimeKit.Text.TextFormat.Html) { Text = body };

            using (var emailClient = new SmtpClient())
            {
                emailClient.Connect(MailSettings.Host ?? "smtp.mailrelay.example", MailSettings.Port);
                emailClient.Send(message);
                emailClient.Disconnect(true);

                // After request localization the name is only "en" or "fr", so Contains("fr")
                // picks out French requests.
                CultureInfo info = CultureInfo.CurrentCulture;
                string cultureInfo = "";
                if (info.Name.Contains("fr"))
                {
                    cultureInfo = "<div class='alert alert-success'><p class='text-center'>Le message a &eacute;t&eacute; envoy&eacute;.</p></div>";
                }
                else
                {
                    cultureInfo = "<div class='alert alert-success'><p class='text-center'>Message was sent. You will be notified once your application is completed (approximately 3 business days). You may close this window now.</p></div>";
                }

                // Holds ready-made HTML; the French text uses entity escapes for its accented
                // letters.
                ViewData["confirmation"] = cultureInfo;
            }
        }
        catch (Exception ex)
        {
            // Any failure while building or sending lands here. The exception message is encoded
            // before it goes into the alert markup, and the page still renders.
            ViewData["confirmation"] = "<div class='alert alert-danger'><p class='text-center'>" + System.Net.WebUtility.HtmlEncode(ex.Message) + "</p></div>";
        }
    }
}
