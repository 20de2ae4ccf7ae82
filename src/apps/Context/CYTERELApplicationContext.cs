/*
 * Entity Framework Core context that exposes one table set per model type, mostly conference,
 * event and award records, for querying and saving through its DbSet properties. The provider and
 * connection come from the options passed to the constructor, so the host must register the
 * context with its options before it can be resolved.
 */
using apps.Models;
using apps.Models.Conference;
using Microsoft.EntityFrameworkCore;

namespace apps.Context
{
    public class CYTERELApplicationContext : DbContext
    {
        public CYTERELApplicationContext(DbContextOptions<CYTERELApplicationContext> options) : base(options)
        {
        }

        /// <summary>
        /// No model configuration is added here, so tables, keys and relationships follow EF Core
        /// conventions and any attributes on the model classes.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
        }

        //Conference
        public DbSet<Models.Conference.Exhibitor> Exhibitors { get; set; }
        public DbSet<Models.Conference.Expo> Expos { get; set; }
        public DbSet<Models.Conference.Speaker> Speakers { get; set; }
        public DbSet<Models.Conference.Bootcamp> Bootcamps { get; set; }
        public DbSet<Models.Conference.Vendor> Vendors { get; set; }
        public DbSet<Models.Conference.FunNight> FunNights { get; set; }
        public DbSet<TeamOfTheYearAward> TeamsOfTheYearAward { get; set; }
        public DbSet<Leadership> LeadershipAwards { get; set; }

        public DbSet<Presentation> Presentations { get; set; }
        
        public DbSet<YearEnd> YearEnds { get; set; }
        public DbSet<YearEndSession> YearEndSessions { get; set; }
        public DbSet<ConfPresentationCategory> PresentationCategories { get; set; }

        public DbSet<Models.FitnessEvaluator> FitnessEvaluators { get; set; }
        public DbSet<Models.InstructorOfTheYear> InstructorOfTheYear { get; set; }
        
        public DbSet<Models.Gala> Gala { get; set; }

        /// <summary>
        /// By EF Core convention the table name comes from this property name, so GenericEvent rows
        /// map to a table named Event unless an attribute on the type overrides it.
        /// </summary>
        public DbSet<Models.GenericEvent> Event { get; set; }
        public DbSet<Models.Virtual> Virtuals { get; set; }

        public DbSet<Models.Fellow> Fellows { get; set; }
        public DbSet<Models.Ferguson> Fergusons { get; set; }

        public DbSet<ConferenceOptin> ConferenceOptins { get; set; }
    }
}
