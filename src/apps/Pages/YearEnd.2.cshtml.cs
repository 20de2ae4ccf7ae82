/*
 * Runs a year-end registration page in two steps. GET switches the thread culture from a language
 * setting, seeds a new registration with the current year and language, and loads next year's open
 * events and visible sessions. POST optionally verifies a reCaptcha token, splits the
 * comma-separated meeting list into contact records and saves the registration. It then renders
 * the open events as HTML and sends one confirmation email whose template depends on the language
 * setting. Every POST path restores the original culture, and any exception sends the user to the
 * error page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc.RazorPages;
using apps.Models;
using System.Net.Mail;
using MimeKit;

namespace apps.Pages
{
    public class YearEndModel : AuthPageModel
    {
		/// <summary>
		/// Bound on POST, so form fields fill this registration before OnPostAsync runs; on GET the
		/// handler assigns it instead.
		/// </summary>
		[BindProperty]
		public YearEnd YearEnd { get; set; }

        /// <summary>
        /// Not bound; only the GET handler fills it, so it is null during POST.
        /// </summary>
        public List<YearEndSession> YearEndSessions { get; set; }

        /// <summary>
        /// Not bound either, so OnPostAsync reloads it before building the confirmation email's
        /// event list.
        /// </summary>
        public List<YearEndEvent> YearEndEvents { get; set; }

        public YearEndModel() : base()
		{
		}

		

		public async Task<IActionResult> OnGetAsync()
		{
            ViewData["Layout"] = "_LayoutPlain";

            // The current culture is saved so it can be put back once the queries finish; the
            // language switch below only covers this handler's work.
            var CultureOriginal = System.Threading.Thread.CurrentThread.CurrentCulture;
      var appLanguage = _context.AppSetting.First(a => a.Name == "Language");

      var lang = "en-CA";
            // Value 1 selects fr-CA; any other number keeps en-CA, and a non-numeric value makes
            // int.Parse throw.
            if (int.Parse(appLanguage.Value) == 1) lang = "fr-CA";
      System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(lang);

            TempData["IsExternal"] = IsExternal;

            // Description Bilingual preselects French and a Bilingual event type; any other
            // description gives English and English Only. EventYear is the current year as text.
            YearEnd = new YearEnd
			{
				EventYear = DateTime.Now.Year.ToString(),
                Language = appLanguage.Description == "Bilingual" ? "French" : "English",
                EventType = appLanguage.Description == "Bilingual" ? "Bilingual" : "English Only"
            };
            
            // Lists only events for the next calendar year that are Open and have already started,
            // ordered by SortOrder. Run in year Y, this keeps events whose EventYear is Y+1.
            YearEndEvents = await _context.YearEndEvent.Where(g => g.EventYear == DateTime.Now.Year + 1 && g.EventStatus == "Open" && g.DateStarted <= DateTime.Now).OrderBy(g => g.SortOrder).ToListAsync();
			
			// Sessions must be visible, belong to next year, and end in a year later than the year
			// one month ago. In mid-January, one month back falls in the previous December, so any
			// session ending in the current year or later still passes.
			YearEndSessions = await _context.YearEndSession.Where(a => a.IsVisible == true && a.EventYear == DateTime.Now.Year + 1 && a.EndDate.Year > DateTime.Now.AddMonths(-1).Year).OrderBy(g => g.StartDate).ToListAsync();			

			if (YearEndSessions == null)
			{
				return NotFound();
			}
            
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureOriginal;

            return Page();
		}

		public async Task<IActionResult> OnPostAsync(string reCaptchaValue)
		{
      ViewData["Layout"] = "_LayoutPlain";

      var CultureOriginal = System.Threading.Thread.CurrentThread.CurrentCulture;
      // Repeats the GET lookup, this time outside the try block. If it throws, the culture has not
      // yet been changed, so nothing needs restoring.
      var appLanguage = _context.AppSetting.First(a => a.Name == "Language");

      var lang = "en-CA";
      if (int.Parse(appLanguage.Value) == 1) lang = "fr-CA";
      System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(lang);

      try
      {
        // Drops the handler parameter's entry from model state so it cannot affect validation
        // results.
        ModelState.Remove("reCaptchaValue");

        // ReCaptcha is not enabled for PRIRORIO UAT and Production environment.
        bool recaptchaEnabled = Convert.ToBoolean(_configuration["Recaptcha:Enabled"] ?? "false");

        // A missing Recaptcha:Enabled setting reads as false, so verification runs only when
        // configuration turns it on. A value Convert.ToBoolean cannot parse throws and ends on the
        // error page.
        if (recaptchaEnabled)
        {
          try
          {
            // The token goes to the configured verification URL in the query string of a POST with
            // no body.
            var httpResponseMessage = await _httpClientFactory
                .CreateClient()
                .PostAsync($"{@_configuration["Recaptcha:VerificationUrl"]}?secret={@_configuration["Recaptcha:SecretKey"]}&response={reCaptchaValue}", null);

            if (!httpResponseMessage.IsSuccessStatusCode)
            {
              return RedirectToPage("/ReCaptcha");
            }

            var verifyJson = await httpResponseMessage.Content.ReadAsStringAsync();
            using (var verifyDoc = System.Text.Json.JsonDocument.Parse(verifyJson))
            {
              // Passes only when the JSON has a success property whose value is literally true; a
              // missing property, false, or a string value all redirect.
              if (!verifyDoc.RootElement.TryGetProperty("success", out var verifySuccess) || verifySuccess.ValueKind != System.Text.Json.JsonValueKind.True)
              {
                return RedirectToPage("/ReCaptcha");
              }
            }
          }
          catch (Exception ex)
          {
            // Any exception during verification is only written to debug output, and execution
            // continues on to saving the registration.
            Debug.WriteLine(ex.StackTrace);
          }
        }

        // Reloaded with the same filter as GET, because the property is not bound and the emails
        // list these events.
        YearEndEvents = await _context.YearEndEvent.Where(g => g.EventYear == DateTime.Now.Year + 1 && g.EventStatus == "Open" && g.DateStarted <= DateTime.Now).OrderBy(g => g.SortOrder).ToListAsync();

        // Collects one contact per chosen meeting; in this handler it is read only by the
        // organizer check below.
        var includeContacts = new List<YearEndContacts>();
        
        if (YearEnd.Meeting != null)
        {
          // Meeting arrives as a comma-separated list. Splitting A,,B yields an empty middle
          // entry, which the check below skips, leaving two contacts.
          foreach (var mtg in YearEnd.Meeting.Split(','))
          {
            if (mtg != "")
            {
              // Each contact copies the registration's fields, stamps the current year, joins
              // first and last name with a space, and converts the flag fields with
              // Convert.ToBoolean.
              var yec = new YearEndContacts
              {
                Meeting = mtg,
                EventYear = DateTime.Now.Year.ToString(),
                Department = YearEnd.Department,
                First = YearEnd.First,
                Last = YearEnd.Last,
                Name = YearEnd.First + " " + YearEnd.Last,
                CyterelNumber = YearEnd.CyterelNumber,
                Address1 = YearEnd.Address1,
                Address2 = YearEnd.Address2,
                University = YearEnd.University,
                SpeciallyCode = YearEnd.SpeciallyCode,
                SpeciallyDescription = YearEnd.SpeciallyDescription,
                Workphone = YearEnd.Workphone,
                Workfax = YearEnd.Workfax,
                CellNumber = YearEnd.CellNumber,
                Email = YearEnd.Email,
                VerifyEmail = YearEnd.VerifyEmail,
                Medical = YearEnd.Medical,
                Optometrist = YearEnd.Optometrist,
                Pharmacist = YearEnd.Pharmacist,
                Investor = Convert.ToBoolean(YearEnd.Investor),
                HaveAttendedPreviousSession = Convert.ToBoolean(YearEnd.HaveAttendedPreviousSession),
                WouldLikeRecording = Convert.ToBoolean(YearEnd.WouldLikeRecording),
                WillNotShare = Convert.ToBoolean(YearEnd.WillNotShare),
                CanSolicit = Convert.ToBoolean(YearEnd.CanSolicit)
              };

              includeContacts.Add(yec);
            }
          }
        }

        YearEnd.Meeting = String.Join(",", YearEnd.Meeting);


        // The registration is saved before any email is sent, so a later failure still leaves the
        // row stored while the user lands on the error page.
        _context.YearEnd.Add(YearEnd);
        await _context.SaveChangesAsync();

        // year end confirmation users
        var yecUser = _configuration["YearEndSettings:UserRecipient"];
        // Recipient lists come from comma-separated settings; a missing setting makes Split throw,
        // which the outer catch turns into the error page.
        var yecUserList = yecUser.Split(',');
        // year end confirmation admin
        var yecAdmin = _configuration["YearEndSettings:AdminRecipient"];
        var yecAdminList = yecAdmin.Split(',');

        // ORGANIZERS TO RECEIVE A COPY
        var sentFrom = "";
        // Each organizer is appended to sentFrom only when no contact's email equals that
        // organizer's address exactly. Every entry starts with a comma, so with no matches
        // sentFrom holds seven comma-led entries that are appended to the From text.
        if (!includeContacts.Select(e => e.Email).Contains("organizer1@prirorio.com")) { sentFrom += ",Event Organizer 1 <organizer1@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer2@prirorio.com")) { sentFrom += ",Event Organizer 2 <organizer2@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer3@prirorio.com")) { sentFrom += ",Event Organizer 3 <organizer3@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer4@prirorio.com")) { sentFrom += ",Event Organizer 4 <organizer4@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer5@prirorio.com")) { sentFrom += ",Event Organizer 5 <organizer5@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer6@prirorio.com")) { sentFrom += ",Event Organizer 6 <organizer6@prirorio.com> "; }
        if (!includeContacts.Select(e => e.Email).Contains("organizer7@prirorio.com")) { sentFrom += ",Event Organizer 7 <organizer7@prirorio.com> "; }

        // Send e-mail to unisender
        //   External users only
        if (IsExternal)
        {
          // Applies only to external users: these settings are written into the shared
          // configuration object before the UniSender controller is constructed with it.
          _configuration["UniSender:ApiKey"] = "YOUR_UNISENDER_API_KEY";
          _configuration["UniSender:UnisenderFrom"] = "customercare@prirorio.com";
          _configuration["UniSender:Apphost"] = "as42.api.unisender.com";
          _configuration["UniSender:ListId1"] = "Not Used";
          _configuration["UniSender:ListId2"] = "Not Used";
          _configuration["UniSender:Content"] = "../../Unisender/content2.html";
          _configuration["UniSender:Content2"] = "../../Unisender/control-list-2.html";

          var api = new UniSenderController(_context, _configuration);
          // Awaited, so an exception from it skips the confirmation emails and ends on the error
          // page.
          await api.CreateControlList2(YearEnd);
        }

        string contentBody;
        // The relative template path depends on the process's working directory; a missing file
        // throws and leads to the error page.
        using (StreamReader sr = System.IO.File.OpenText(@"./Templates/control-list-2-email.html"))
        {
          contentBody = sr.ReadToEnd();
        }

        // Bilingual picks the French or English template from the bound Language value; any other
        // setting uses the all-language template.
        if (appLanguage.Description == "Bilingual")
        {
          // Email
          // French
          if (YearEnd.Language == "French")
          {
            string content;
            using (StreamReader sr = System.IO.File.OpenText(@"./Templates/year-end-email-fr.html"))
            {
              content = sr.ReadToEnd();
            }

            var YearEndNewFrench = new YearEndEmail();
            // Recipients are the configured user list, not the registrant's own address.
            YearEndNewFrench.To = yecUserList.ToArray();
            YearEndNewFrench.From = "ERCare <customercare@prirorio.com> " + sentFrom;
            YearEndNewFrench.Subject = "WCyroRix - Year-End Registration Confirmation";


            YearEndNewFrench.ContentBody = contentBody;
            YearEndNewFrench.Year = YearEnd.EventYear;
            YearEndNewFrench.Content = content;

            // event
            String eventsRes = "<div>";
            var i = 1;
            foreach (var ye in YearEndEvents)
            {
              String note = String.Empty;
              if (ye.Note != null)
              {
                note = @"<p class=""event-course""> " + ye.Note + "</p>";
              }

              // Builds one numbered block per event, counting from 1 in SortOrder. It holds a
              // language label (ye.Language converted to bool, where true gives the French label),
              // the title, the date as yyyy-MM-dd, the duration, the HH:mm time marked ET, and the
              // location. Duration 1 prints 1 hour; 2 prints 2 hours.
              eventsRes += @" <div class=""session-details"">"
                + "<h4>" + i + ") " + (Convert.ToBoolean(ye.Language) ? "Français" : "English") + " Session - " + ye.EventTitle + "</h4>"
                + note
                + "<p>Date: " + ye.StartDate.ToString("yyyy-MM-dd") + "</p>"
                + "<p>Duration: " + ye.Duration.ToString() + " hour" + (ye.Duration > 1 ? "s" : "" ) + "</p>"
                + "<p>Time: " + ye.StartTime.ToString("HH:mm") + " ET</p>"
                + "<p>Room and/or speaker details: " + ye.Location + "</p></div>";
              i++;
            }
            eventsRes += "</div>";

            YearEndNewFrench.Event = eventsRes;
            // The email's Meeting value is always a single dash rather than the chosen meetings.
            YearEndNewFrench.Meeting = "-";

            SendEmailController.Send(YearEndNewFrench);
          }
          // Anglais
          else
          {
            string content;
            using (StreamReader sr = System.IO.File.OpenText(@"./Templates/year-end-email-en.html"))
            {
              content = sr.ReadToEnd();
            }
            var YearEndNewEng = new YearEndEmail();
            YearEndNewEng.To = yecUserList.ToArray();
            YearEndNewEng.From = "ERNone <noreply@obraro.com> " + sentFrom;
            YearEndNewEng.Subject = "WCyroRix - Year-End Registration Confirmation";

            YearEndNewEng.ContentBody = contentBody;
            YearEndNewEng.Year = YearEnd.EventYear;
            YearEndNewEng.Content = content;

            // event
            String eventsRes = "<div>";
            // Same event-list construction as the French branch, so a format change must be made
            // in all three branches.
            var i = 1;
            foreach (var ye in YearEndEvents)
            {
              String note = String.Empty;
              if (ye.Note != null)
              {
                note = @"<p class=""event-course""> " + ye.Note + "</p>";
              }

              eventsRes += @" <div class=""session-details"">"
                + "<h4>" + i + ") " + (Convert.ToBoolean(ye.Language) ? "Français" : "English") + " Session - " + ye.EventTitle + "</h4>"
                + note
                + "<p>Date: " + ye.StartDate.ToString("yyyy-MM-dd") + "</p>"
                + "<p>Duration: " + ye.Duration.ToString() + " hour" + (ye.Duration > 1 ? "s" : "") + "</p>"
                + "<p>Time: " + ye.StartTime.ToString("HH:mm") + " ET</p>"
                + "<p>Room and/or speaker details: " + ye.Location + "</p></div>";
              i++;
            }
            eventsRes += "</div>";

            YearEndNewEng.Event = eventsRes;
            YearEndNewEng.Meeting = "-";

            SendEmailController.Send(YearEndNewEng);
          }
        }
        else
        {
          var YearEndNew = new YearEndEmail();
          YearEndNew.To = yecUserList.ToArray();
          YearEndNew.From = "ERNone <noreply@obraro.com> " + sentFrom;
          YearEndNew.Subject = "WCyroRix - Year-End Registration Confirmation";

          string content;
          using (StreamReader sr = System.IO.File.OpenText(@"./Templates/year-end-email-all.html"))
          {
            content = sr.ReadToEnd();
          }

          YearEndNew.ContentBody = contentBody;
          YearEndNew.Year = YearEnd.EventYear;
          YearEndNew.Content = content;

          // event
          String responseString = "<div>";
          var i = 1;
          foreach (var ye in YearEndEvents)
          {
            String note = String.Empty;
            if (ye.Note != null)
            {
              note = @"<p class=""event-course""> " + ye.Note + "</p>";
            }

            responseString += @" <div class=""session-details"">"
              + "<h4>" + i + ") " + (Convert.ToBoolean(ye.Language) ? "Français" : "English") + " Session - " + ye.EventTitle + "</h4>"
              + note
              + "<p>Date: " + ye.StartDate.ToString("yyyy-MM-dd") + "</p>"
              + "<p>Duration: " + ye.Duration.ToString() + " hour" + (ye.Duration > 1 ? "s" : "") + "</p>"
              + "<p>Time: " + ye.StartTime.ToString("HH:mm") + " ET</p>"
              + "<p>Room and/or speaker details: " + ye.Location + "</p></div>";
            i++;
          }
          responseString += "</div>";

          YearEndNew.Event = responseString;
          YearEndNew.Meeting = "-";

          SendEmailController.Send(YearEndNew);
        }

        

        return RedirectToPage("/YearEndConfirmation");
      }
      catch (Exception ex)
      {
        // Any failure after the language lookup is logged to debug output only, and the user sees
        // the error page.
        System.Diagnostics.Debug.WriteLine(ex.ToString());
        return RedirectToPage("/Error");
      }
      finally
      {
        // Runs on every exit from the try, including the reCaptcha redirects, so the switched
        // culture never outlives the handler.
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureOriginal;
      }
    }

	}
}
