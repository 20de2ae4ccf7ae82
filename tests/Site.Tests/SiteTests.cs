/*
 * Integration tests of the site's forms, registrations, admin exports and the VirtualPD API, all
 * through the shared SiteFixture. Each test uses a client that does not follow redirects and puts
 * site.Run into its markers, so its rows and mails can be told apart from other tests and earlier
 * runs in the same database and mail folder. Each Forms row pairs a page with its thank-you
 * location, a query for the column that should hold the marker, and the fields to post, with {m}
 * replaced by the marker before posting. Checks on saved data go through site.With, which opens a
 * fresh context, so they see what the request committed.
 */
using System.Net;
using System.Net.Http.Json;
using apps.Context;
using apps.Data;
using apps.Models;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Site.Tests;

public partial class SiteTests : IClassFixture<SiteFixture>
{
    private readonly SiteFixture site;
    private readonly HttpClient client;

    public SiteTests(SiteFixture site)
    {
        // xUnit creates one SiteFixture for the class but a new SiteTests for every test, so each
        // test gets its own client on the shared host and database.
        this.site = site;
        client = site.Client();
    }

    /// <summary>
    /// The doubled braces leave a literal {m} in the interpolated string, which is replaced by the
    /// marker later.
    /// </summary>
    private static string[] Nomination(string prefix) => new[]
    {
        $"{prefix}.NominatorName=Ann", $"{prefix}.NominatorEmail=ann@x.example", $"{prefix}.NomineeName={{m}}", $"{prefix}.HowHasDemonstratedLeadership=Leads"
    };

    private static string[] Attendee(string prefix) => new[] { $"{prefix}.FirstName={{m}}", $"{prefix}.LastName=Lee", $"{prefix}.Email=ann@x.example" };

    private static string[] Proposal(string prefix) => new[]
    {
        $"{prefix}.Name={{m}}", $"{prefix}.Email=ann@x.example", $"{prefix}.PresentationTitle=Payroll", $"{prefix}.PresentationDescription=About payroll"
    };

    /// <summary>
    /// Packs one MemberData row; the element order must match the parameters of
    /// Form_saves_its_row_and_redirects.
    /// </summary>
    private static object[] Form(string url, string location, Func<CYTERELApplicationContext, IQueryable<string>> saved, params string[] fields) =>
        new object[] { url, location, saved, fields };

    /// <summary>
    /// The Sponsors page is checked against the Exhibitors table and posts the Exhibitor field
    /// prefix.
    /// </summary>
    public static IEnumerable<object[]> Forms() => new[]
    {
        Form("/Fellow", "/ThankYouGen", db => db.Fellows.Select(x => x.NomineeName), Nomination("Fellow")),
        Form("/Ferguson", "/ThankYouGen", db => db.Fergusons.Select(x => x.NomineeName), Nomination("Ferguson")),
        Form("/Leadership", "/ThankYouGen", db => db.LeadershipAwards.Select(x => x.NomineeName), Nomination("Leadership")),
        Form("/TeamOfTheYear", "/ThankYouGen", db => db.TeamsOfTheYearAward.Select(x => x.Organization),
            "Team.Organization={m}", "Team.NominatorName=Ann", "Team.NominatorEmail=ann@x.example"),
        Form("/ConferenceOptin", "/ThankYouGen", db => db.ConferenceOptins.Select(x => x.FirstName), Attendee("ConferenceOptin")),
        Form("/ThoughtLeadership", "/ThankYouCall", db => db.Virtuals.Select(x => x.Name), Proposal("Virtual")),
        Form("/CallForPresentations", "/ThankYouCall", db => db.Presentations.Select(x => x.Name),
            Proposal("Presentation").Append("IAgreeToTermsConditions=true").ToArray()),
        Form("/InstructorOfTheYear", "/ThankYou", db => db.InstructorOfTheYear.Select(x => x.InstructorName),
            "InstructorOfTheYear.NominatorName=Ann", "InstructorOfTheYear.NominatorEmail=ann@x.example",
            "InstructorOfTheYear.InstructorName={m}", "InstructorOfTheYear.Reason=Clear"),
        Form("/Conference/Exhibitor", "/ThankYou", db => db.Exhibitors.Select(x => x.FirstName), Attendee("Exhibitor")),
        Form("/Conference/Sponsors", "/ThankYou", db => db.Exhibitors.Select(x => x.FirstName), Attendee("Exhibitor")),
        Form("/Conference/Speakers", "/ThankYou", db => db.Speakers.Select(x => x.FirstName),
            Attendee("Speaker").Append("Speaker.SpeakingDate=Wednesday").ToArray()),
        Form("/Events/Gala", "/ThankYou", db => db.Gala.Select(x => x.Attendee), "Gala.Position=MC", "Gala.Attendee={m}", "Gala.Participated=true"),
    };

    [Theory]
    [MemberData(nameof(Forms))]
    public async Task Form_saves_its_row_and_redirects(string url, string location, Func<CYTERELApplicationContext, IQueryable<string>> saved, string[] fields)
    {
        // The marker joins the run prefix with the URL minus its slashes, for example
        // /Conference/Exhibitor gives Run + "ConferenceExhibitor", so each row gets its own value.
        var marker = site.Run + url.Replace("/", "");
        var response = await SiteFixture.Post(client, url, null, fields.Select(f => f.Replace("{m}", marker)).ToArray());

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.Equal(location, response.Headers.Location.OriginalString);
        // Contains is run inside With, while its context is still open.
        Assert.True(site.With(db => saved(db).Contains(marker)));
    }

    [Fact]
    public async Task French_culture_gives_the_french_redirects()
    {
        // The plain "fr" markers are enough because only the redirect targets are checked.
        var fellow = await SiteFixture.Post(client, "/Fellow?culture=fr", null, Nomination("Fellow").Select(f => f.Replace("{m}", "fr")).ToArray());
        var gala = await SiteFixture.Post(client, "/Events/Gala?culture=fr", null, "Gala.Position=MC", "Gala.Attendee=fr");

        Assert.Equal("/ThankYouGen?culture=fr", fellow.Headers.Location.OriginalString);
        // The Gala page redirects to /Merci with no culture query, while the Fellow page keeps
        // ?culture=fr.
        Assert.Equal("/Merci", gala.Headers.Location.OriginalString);
    }

    [Theory]
    [InlineData("/Fellow", "The NominatorName field is required.", "Fellow.NominatorName=", "Fellow.NomineeName=")]
    [InlineData("/CallForPresentations", "You must agree to terms.", "Presentation.Name=Ann", "Presentation.Email=ann@x.example",
        "Presentation.PresentationTitle=invalid", "Presentation.PresentationDescription=D", "IAgreeToTermsConditions=false")]
    public async Task Invalid_form_returns_the_page_with_its_errors(string url, string error, params string[] fields)
    {
        var response = await SiteFixture.Post(client, url, null, fields);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains(error, await response.Content.ReadAsStringAsync());
        // The proposal posted with the title "invalid" must not have been saved; the Fellow case
        // posts no proposal at all.
        Assert.False(site.With(db => db.Presentations.Any(p => p.PresentationTitle == "invalid")));
    }

    [Theory]
    [InlineData("/Connexion", 2)]
    [InlineData("/PanelDesigner", 1)]
    public async Task Evaluator_signup_saves_and_mails_staff(string url, int recipients)
    {
        // Trim removes the slashes at both ends, giving for example Run + "Connexion".
        var marker = site.Run + url.Trim('/');
        var response = await SiteFixture.Post(client, url, null,
            $"FeSignup.FullName={marker}", "FeSignup.Organization=Org", "FeSignup.Email=eva@x.example", "FeSignup.CASLConsent=true");

        Assert.Contains("Thank you, your sign-up has been sent.", await response.Content.ReadAsStringAsync());
        Assert.True(site.With(db => db.FitnessEvaluators.Any(f => f.FullName == marker)));
        // The number of To recipients depends on the page: 2 for /Connexion and 1 for
        // /PanelDesigner.
        Assert.Equal(recipients, SiteFixture.Mail(marker).To.Count);
    }

    [Theory]
    [InlineData("/ContactUs", "Message was sent.")]
    [InlineData("/Conference/ConferenceContact", "Your message has been successfully sent.")]
    public async Task Contact_form_sends_its_mail(string url, string confirmation)
    {
        var marker = site.Run + url.Replace("/", "");
        var response = await SiteFixture.Post(client, url, null, $"First={marker}", "Last=Lee", "Email=ann@x.example", "Phone=555", "Message=Help");

        Assert.Contains(confirmation, await response.Content.ReadAsStringAsync());
        Assert.NotNull(SiteFixture.Mail(marker));
    }

    [Fact]
    public async Task YearEnd_checks_the_emails_closes_a_full_session_and_thanks_with_it()
    {
        var code = "YE" + site.Run;
        site.With(db =>
        {
            db.YearEndSessions.Add(new YearEndSession { Code = code, Title = "Session " + code, StartDate = new(2024, 11, 5), EndDate = new(2024, 11, 5), RegistrationStatus = "Open" });
            // 74 rows are added first, so the third post below is the 75th registration, the one
            // expected to close the session.
            db.YearEnds.AddRange(Enumerable.Range(0, 74).Select(i => new YearEnd { Meeting = code, First = "S", Last = "S", Email = $"seat{i}@prirorio.example", VerifyEmail = "-" }));
            return db.SaveChanges();
        });
        string[] Form(string email, string verify) =>
            new[] { $"YearEnd.Meeting={code}", "YearEnd.First=Ann", "YearEnd.Last=Lee", $"YearEnd.Email={email}", $"YearEnd.VerifyEmail={verify}" };

        // The posts run in order. Different email and verify values are refused. seat0 with a
        // capitalised verify value passes the match check but is reported as already registered.
        // Only the last post is saved.
        var mismatch = await SiteFixture.Post(client, "/YearEnd", null, Form("ann", "bob"));
        var again = await SiteFixture.Post(client, "/YearEnd", null, Form("seat0", "SEAT0"));
        var seventyFifth = await SiteFixture.Post(client, "/YearEnd", null, Form("ann", "ann"));

        Assert.Contains("Emails do not match", await mismatch.Content.ReadAsStringAsync());
        Assert.Contains("You have already registered", await again.Content.ReadAsStringAsync());
        Assert.Equal($"/ThankYou?meeting={code}", seventyFifth.Headers.Location.OriginalString, ignoreCase: true);
        Assert.Equal("Closed", site.With(db => db.YearEndSessions.Single(s => s.Code == code).RegistrationStatus));
        Assert.NotNull(SiteFixture.Mail($"Event {code} is full"));
        // Following the redirect shows the session's title on the thank-you page.
        Assert.Contains("Session " + code, await client.GetStringAsync(seventyFifth.Headers.Location));
    }

    [Fact]
    public async Task Learning_Payroll_1_registers_each_email_once_and_up_to_100_seats()
    {
        const string url = "/Events/Learning_Payroll_1";
        // The names are posted in odd capitals; the check below expects them stored as "Jane Doe".
        string[] Form(string email) => new[] { "Event.FirstName=jANE", "Event.LastName=DOE", $"Event.Email={email}" };
        var email = "jane" + site.Run + "@x.example";

        var first = await SiteFixture.Post(client, url, null, Form(email));
        var again = await SiteFixture.Post(client, url, null, Form(email));
        site.With(db =>
        {
            // Fills the Event table up to 100 rows whatever other tests left; for example 37
            // existing rows get 63 seats. The next post then finds the event full.
            db.Event.AddRange(Enumerable.Range(0, 100 - db.Event.Count()).Select(i => new GenericEvent { FirstName = "S", LastName = "S", Email = $"seat{i}@x.example" }));
            return db.SaveChanges();
        });
        var full = await SiteFixture.Post(client, url, null, Form("late" + email));
        // Only the added seat rows are removed, so the registration made by the first post stays
        // in the table.
        site.With(db => db.Event.Where(e => e.Email.StartsWith("seat")).ExecuteDelete());

        Assert.Equal("/ThankYou", first.Headers.Location.OriginalString);
        Assert.Equal("Jane Doe", site.With(db => db.Event.Where(e => e.Email == email).Select(e => e.FirstName + " " + e.LastName).Single()));
        Assert.Contains("You have already registered for this event.", await again.Content.ReadAsStringAsync());
        Assert.Contains("This event is now full.", await full.Content.ReadAsStringAsync());
        Assert.False(site.With(db => db.Event.Any(e => e.Email == "late" + email)));
    }

    [Fact]
    public async Task InstructorOfTheYear_export_leaves_the_score_of_an_unrated_instructor_empty()
    {
        using var scope = site.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var eve = new User { FullName = "Eve" + site.Run, Roles = "Instructor" };
        db.Users.Add(eve);
        db.SaveChanges();

        // The user is removed right after the export, before any assertion, so a failure below
        // cannot leave it behind for other export tests.
        var response = await SiteFixture.Post(client, "/InstructorOfTheYear", "Export");
        db.Users.Remove(eve);
        db.SaveChanges();

        using var workbook = new XLWorkbook(await response.Content.ReadAsStreamAsync());
        // An instructor without evaluations still gets a row, with an empty third (score) cell.
        Assert.Contains(workbook.Worksheet(1).RowsUsed(), r => r.Cell(2).GetString() == eve.FullName && r.Cell(3).GetString() == "");
    }

    [Theory]
    [InlineData("/Admin/Conference", "BootcampExcel")]
    [InlineData("/Admin/Conference", "ExhibitorExcel")]
    [InlineData("/Admin/Conference", "ExpoExcel")]
    [InlineData("/Admin/Conference", "SpeakersExcel")]
    [InlineData("/Admin/Conference", "SpeakerExcel")]
    [InlineData("/Admin/Conference", "VendorExcel")]
    [InlineData("/Admin/Conference", "FunNightExcel")]
    [InlineData("/Admin/Downloads", "YEExcel")]
    [InlineData("/Admin/Downloads", "PExcel")]
    [InlineData("/Admin/Downloads", "TeamOfYear")]
    [InlineData("/Admin/Downloads", "LeadershipAward")]
    [InlineData("/Admin/Downloads", "ThoughtLeadership")]
    [InlineData("/Admin/Downloads", "Fellow")]
    [InlineData("/Admin/Downloads", "Ferguson")]
    public async Task Admin_page_lists_the_rows_and_exports_them(string url, string handler)
    {
        // Finding the seeded marker on the list page shows it reads the seeded table before the
        // export is posted.
        Assert.Contains(site.Seeded, await client.GetStringAsync(url));

        var response = await SiteFixture.Post(client, url, handler);

        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", response.Content.Headers.ContentType.MediaType);
        using var workbook = new XLWorkbook(await response.Content.ReadAsStreamAsync());
        // Any cell holding the marker passes, so the column layout of each export is not checked.
        Assert.Contains(workbook.Worksheet(1).CellsUsed(), c => c.GetString() == site.Seeded);
    }

    [Fact]
    public async Task VirtualPD_api_creates_reads_updates_and_deletes()
    {
        var title = "pd" + site.Run;

        var created = await client.PostAsJsonAsync("/api/VirtualPD", new VirtualPD { Title = title, Format = Format.Live });
        // The new row is found by its unique title in the full list, which also gives its Id.
        var row = (await client.GetFromJsonAsync<List<VirtualPD>>("/api/VirtualPD")).Single(v => v.Title == title);
        row.Format = Format.QASession;
        var updated = await client.PutAsJsonAsync($"/api/VirtualPD/{row.Id}", row);
        // A PUT whose URL id differs from the body's Id is expected to be refused with 400.
        var mismatch = await client.PutAsJsonAsync($"/api/VirtualPD/{row.Id + 1}", row);
        var read = await client.GetFromJsonAsync<VirtualPD>($"/api/VirtualPD/{row.Id}");
        var deleted = await client.DeleteAsync($"/api/VirtualPD/{row.Id}");

        Assert.Equal(HttpStatusCode.OK, created.StatusCode);
        Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, mismatch.StatusCode);
        Assert.Equal(Format.QASession, read.Format);
        Assert.Equal(HttpStatusCode.OK, deleted.StatusCode);
        // After the delete, a GET for the same id returns 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"/api/VirtualPD/{row.Id}")).StatusCode);
    }
}
