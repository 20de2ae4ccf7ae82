/*
 * Configures services and the request pipeline, then runs the app. It registers English and French
 * cultures, a named CORS policy, MVC and Razor Pages, and three database contexts whose provider
 * is picked from configuration. It also copies the SMTP settings into the static MailSettings that
 * the pages read when sending mail. Migrations can run once before the pipeline starts.
 */
using apps.Context;
using apps.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.CookiePolicy;

// Passed to the MariaDB provider as a fixed server version, so the provider does not detect one
// from the live server.
var serverVersion = new MySqlServerVersion(new Version(10, 3, 34));

var builder = WebApplication.CreateBuilder(args);

var supportedCultures = new[] { "en", "fr" };

builder.Services.Configure<RequestLocalizationOptions>(options =>
{
    options.AddSupportedCultures(supportedCultures)
        .AddSupportedUICultures(supportedCultures)
        .SetDefaultCulture("en");
});

builder.Services.AddCors(options =>
{
  options.AddPolicy("AllowPdTrackerDomain", builder =>
    builder.WithOrigins("https://pdtracker.example", "https://pdsessions.example")
    .AllowAnyHeader()
    .AllowAnyMethod());
});

builder.Services.AddLocalization(options => options.ResourcesPath = "Resources");
builder.Services.AddRazorPages();
builder.Services.AddControllersWithViews();
builder.Services.Configure<CookiePolicyOptions>(options =>
{
    options.MinimumSameSitePolicy = SameSiteMode.None;
});

builder.Services.AddMvc()
    .AddViewLocalization()
    .AddDataAnnotationsLocalization();

// The "DatabaseProvider" setting selects MariaDB (Pomelo); otherwise SQL Server, as written.
DbContextOptionsBuilder UseDatabase(DbContextOptionsBuilder options, string connection) =>
    builder.Configuration["DatabaseProvider"] == "MariaDB"
        ? options.UseMySql(builder.Configuration.GetConnectionString(connection), serverVersion)
        : options.UseSqlServer(builder.Configuration.GetConnectionString(connection));

// This context and ApplicationDbContext both use DefaultConnection, while iMISConnectionContext
// uses its own connection string; all three are scoped, with one instance per request.
builder.Services.AddDbContext<CYTERELApplicationContext>(options =>
    UseDatabase(options, "DefaultConnection")
    .LogTo(Console.WriteLine, LogLevel.Information)
    .EnableSensitiveDataLogging()
    .EnableDetailedErrors(),
    ServiceLifetime.Scoped,
    ServiceLifetime.Scoped
    );

builder.Services.AddDbContext<iMISConnectionContext>(options =>
    UseDatabase(options, "iMISConnection")
    .LogTo(Console.WriteLine, LogLevel.Information)
    .EnableSensitiveDataLogging()
    .EnableDetailedErrors(),
    ServiceLifetime.Scoped,
    ServiceLifetime.Scoped
    );

builder.Services.AddDbContext<ApplicationDbContext>(options =>
    UseDatabase(options, "DefaultConnection")
    .LogTo(Console.WriteLine, LogLevel.Information)
    .EnableSensitiveDataLogging()
    .EnableDetailedErrors(),
    ServiceLifetime.Scoped,
    ServiceLifetime.Scoped
    );

// The pages' SMTP sends go where the "Smtp" settings say.
apps.MailSettings.Host = builder.Configuration["Smtp:Host"];
// Reads as 0 when Smtp:Port is absent. A missing Smtp:Host leaves Host null, and the pages then
// fall back to a fixed relay host.
apps.MailSettings.Port = builder.Configuration.GetValue<int>("Smtp:Port");

var app = builder.Build();

// With "MigrateOnStart" set, the start creates the tables (the MigrateToSQL and AddEvaluations migrations).
if (app.Configuration.GetValue<bool>("MigrateOnStart"))
{
    // The contexts are scoped, so one is taken from a temporary scope that is disposed once the
    // migration finishes.
    using var scope = app.Services.CreateScope();
    scope.ServiceProvider.GetRequiredService<CYTERELApplicationContext>().Database.Migrate();
}

// Configure the HTTP request pipeline.
if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
    app.UseHsts();
}

app.UseCors("AllowPdTrackerDomain");

app.UseStatusCodePages();
// Must come before routing and the endpoints so that page handlers read the request's culture.
app.UseRequestLocalization();
app.UseHttpsRedirection();
app.UseStaticFiles();

app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();

app.MapControllerRoute(
    name: "default",
    pattern: "{controller=Home}/{action=Index}/{id?}");

app.MapRazorPages();

if (app.Environment.IsDevelopment())
{
    app.UseDeveloperExceptionPage();

    app.MapGet("/debug/routes", (IEnumerable<EndpointDataSource> endpointSources) =>
    string.Join("\n", endpointSources.SelectMany(source => source.Endpoints)));
}


app.Run();
