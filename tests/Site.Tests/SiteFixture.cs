/*
 * Hosts the site in memory with WebApplicationFactory, and is shared by every test of a class. The
 * constructor deletes and migrates the test database, then seeds one row per exported table under
 * the Seeded marker, so admin pages and exports have a known row to find. Run is a short random
 * prefix that tests put into their own markers, so rows and mails from earlier runs or other tests
 * are not mistaken for theirs. With gives a scoped application context, Post replays a browser
 * form submission with its antiforgery token, and Mail searches the messages written to the mail
 * folder.
 */
using System.Text.RegularExpressions;
using apps.Context;
using apps.Models;
using apps.Models.Conference;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;

namespace Site.Tests;

/// <summary>
/// The site as Program.cs joins it, on the tests' own MariaDB database (emptied and migrated once
/// per run), sending mail to the catcher that .ci/site.sh starts. One row of each exported table
/// is seeded under <see cref="Seeded"/> for the admin pages.
/// </summary>
public class SiteFixture : WebApplicationFactory<Program>
{
    /// <summary>
    /// Both connection strings set in ConfigureWebHost point at this one test database.
    /// </summary>
    private const string Database = "Server=127.0.0.1;Port=3306;Database=cyterel_test;User=cyterel;Password=cyterel";
    /// <summary>
    /// Falls back to /tmp/site-mail when SITE_MAIL_DIR is unset; Mail reads its "new" subfolder.
    /// </summary>
    private static readonly string MailDir = Environment.GetEnvironmentVariable("SITE_MAIL_DIR") ?? "/tmp/site-mail";
    /// <summary>
    /// The first 8 hex digits of a new Guid, fixed for the fixture's lifetime.
    /// </summary>
    public readonly string Run = Guid.NewGuid().ToString("N")[..8];
    public string Seeded => "adm" + Run;

    public SiteFixture()
    {
        With(db =>
        {
            // EnsureDeleted before Migrate gives every run an empty schema built from the
            // migrations, so the rows seeded here are the only ones known in advance.
            db.Database.EnsureDeleted();
            db.Database.Migrate();
            var m = Seeded;
            db.Bootcamps.Add(new Bootcamp { FirstName = m, LastName = "L", Email = "a@x.example" });
            db.Exhibitors.Add(new Exhibitor { FirstName = m, LastName = "L", Email = "a@x.example" });
            db.Expos.Add(new Expo { FirstName = m, LastName = "L", Email = "a@x.example" });
            db.Speakers.Add(new Speaker { FirstName = m, LastName = "L", Email = "a@x.example", SpeakingDate = "13" });
            db.Vendors.Add(new Vendor { FirstName = m, LastName = "L", Email = "a@x.example" });
            db.FunNights.Add(new FunNight { FirstName = m, LastName = "L", Email = "a@x.example" });
            db.TeamsOfTheYearAward.Add(new TeamOfTheYearAward { Organization = m, NominatorName = "N", NominatorEmail = "n@x.example" });
            db.Presentations.Add(new Presentation { Name = m, Email = "a@x.example", PresentationTitle = "T", PresentationDescription = "D" });
            db.Virtuals.Add(new Virtual { Name = m, Email = "a@x.example", PresentationTitle = "T", PresentationDescription = "D" });
            db.LeadershipAwards.Add(new Leadership { NominatorName = "N", NominatorEmail = "n@x.example", NomineeName = m, HowHasDemonstratedLeadership = "H" });
            db.Fellows.Add(new Fellow { NominatorName = "N", NominatorEmail = "n@x.example", NomineeName = m, HowHasDemonstratedLeadership = "H" });
            db.Fergusons.Add(new Ferguson { NominatorName = "N", NominatorEmail = "n@x.example", NomineeName = m, HowHasDemonstratedLeadership = "H" });
            db.YearEndSessions.Add(new YearEndSession { Code = m, Title = "T", StartDate = new(2024, 11, 1), EndDate = new(2024, 11, 1), RegistrationStatus = "Open" });
            db.YearEnds.Add(new YearEnd { Meeting = m, First = m, Last = "L", Email = "a@x.example", VerifyEmail = "a@x.example" });
            return db.SaveChanges();
        });
    }

    /// <summary>
    /// The second connection string is replaced too, so that context also works against the test
    /// database.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:DefaultConnection", Database).UseSetting("ConnectionStrings:iMISConnection", Database);

    /// <summary>
    /// Each call opens and disposes its own DI scope, so use must finish its query (SaveChanges,
    /// Contains, Single) before it returns.
    /// </summary>
    public T With<T>(Func<CYTERELApplicationContext, T> use)
    {
        using var scope = Services.CreateScope();
        return use(scope.ServiceProvider.GetRequiredService<CYTERELApplicationContext>());
    }

    /// <summary>
    /// Redirects are not followed, so tests can assert on the 302 status and its Location header.
    /// </summary>
    public HttpClient Client() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    /// <summary>Gets the page as a browser would, then posts its form ("name=value" fields) with the antiforgery token.</summary>
    public static async Task<HttpResponseMessage> Post(HttpClient client, string url, string handler, params string[] fields)
    {
        var page = await client.GetStringAsync(url);
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        // Each field is split at its first '=' only, so values may contain '='; a field with no
        // '=' throws when f[1] is read.
        var form = fields.Select(f => f.Split('=', 2)).Select(f => new KeyValuePair<string, string>(f[0], f[1]))
            .Append(new("__RequestVerificationToken", token));
        // A null handler posts back to the page itself. Otherwise "handler=" is joined with '&'
        // when the URL already has a query, for example /Fellow?culture=fr becomes
        // /Fellow?culture=fr&handler=X.
        var target = handler == null ? url : url + (url.Contains('?') ? "&" : "?") + "handler=" + handler;
        return await client.PostAsync(target, new FormUrlEncodedContent(form));
    }

    /// <summary>The message the catcher received whose subject or body holds the marker, or null.</summary>
    public static MimeMessage Mail(string marker) =>
        Directory.GetFiles(Path.Combine(MailDir, "new")).Select(f => MimeMessage.Load(f))
            .FirstOrDefault(m => m.Subject.Contains(marker) || (m.HtmlBody ?? m.TextBody ?? "").Contains(marker));
}
