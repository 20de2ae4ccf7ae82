/*
 * Creates the database tables for the site's registration, award and proposal forms plus VirtualPD
 * in one migration, and drops them all again on rollback. Up calls Table once per table with a
 * compact column list. Table turns that list into a CreateTableOperation whose first column is an
 * auto-incrementing integer Id primary key. Column lists are space-separated tokens, and shared
 * lists such as Attendee and Company are joined by plain concatenation, so their spacing decides
 * where one list ends and the next begins.
 */
using apps.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace apps.Migrations
{
    [DbContext(typeof(CYTERELApplicationContext))]
    [Migration("20240101000000_MigrateToSQL")]
    public partial class MigrateToSQL : Migration
    {
        // Columns shared by several tables. A name alone is a text column that may be empty, "!"
        // marks a required one, and ":type" gives any other type ("?" for nullable).
        private const string Attendee = "CyterelNumber FirstName! LastName! BadgeName Title Address City Province PostalCode Email! " +
            "EmergencyContactName EmergencyContactPhoneNumber AccessibilityRequirements FirstCYTERELConference:bool Distribute:bool";
        /// <summary>
        /// Company, Registration and Proposal end with a space so that another list can follow
        /// them. Left at the very end of a string, that space would split into an empty token and
        /// so produce an empty-named text column.
        /// </summary>
        private const string Company = "Organization NumberOfEmployees ";
        private const string Registration = "IsMember:bool IsRegistered:bool Phone ReadWaiver:bool CreatedDate:date ";
        private const string Nomination = "NominatorName! NominatorEmail! NomineeName! NomineeEmail HowHasDemonstratedLeadership! LinkedInLink";
        private const string Proposal = "Name! CyterelNumber Organization WorkTelephone Email! SpeakerBiography PresentationTitle! " +
            "Category_LegislationCompliance:bool Category_Technology:bool Category_SeniorManagementLeadership:bool " +
            "Category_PayrollBestPractices:bool Category_ManagingPayroll:bool Category_Government:bool " +
            "Category_GlobalPayrollIssuesandTrendsGIGEconomy:bool Category_LeadershipStrategies:bool " +
            "Category_ComplianceHRandPayroll:bool Category_BenefitsandCompensation:bool " +
            "Category_PersonalandProfessionalDevelopment:bool Category_AmericanPayroll:bool Category_Other:bool " +
            "PresentationCategoryOther PresentationDescription! PresentationHistory:bool PresentationHistoryYes FeeDetails SubmittedOn:date ";
        /// <summary>
        /// Here StartDate and EndDate are text columns and CyterelNumber is a nullable int, whereas
        /// YearEndSessions types its StartDate and EndDate as dates.
        /// </summary>
        private const string YearEndColumns = "Meeting! First! Last! Email! CyterelNumber:int? Department ManagerName StartDate EndDate " +
            "HaveAttendedPreviousSession:bool WouldLikeRecording:bool CanSolicit:bool WillNotShare:bool CreatedDate:date VerifyEmail!";

        /// <summary>
        /// Creates the tables of both contexts' sets (the site's and the iMIS VirtualPD), each with
        /// an identity Id key. Column types come from the provider in use, so the same migration
        /// runs on SQL Server and on MariaDB.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Company + Attendee yields Id, then Organization, NumberOfEmployees, CyterelNumber
            // and the rest in order, the same set of properties as the Bootcamp model.
            Table(migrationBuilder, "Bootcamps", Company + Attendee);
            Table(migrationBuilder, "Event", "FirstName! LastName! Email! CreatedDate:date");
            Table(migrationBuilder, "Exhibitors", Company + Registration + "IsDeliveringSession:bool SessionDays DietaryRestrictions " + Attendee);
            Table(migrationBuilder, "Expos", Company + Attendee);
            Table(migrationBuilder, "FitnessEvaluators", "FullName! Organization Email! CASLConsent:bool CreatedDate:date");
            Table(migrationBuilder, "FunNights", Attendee);
            // Inside this string, "Attendee!" is a required text column named Attendee, not the
            // Attendee constant; "Volunteer:bool?" gives a nullable bool.
            Table(migrationBuilder, "Gala", "Volunteer:bool? Position! Payment Attendee! Location pShirtSize vShirtSize tShirtSize Participated:bool");
            Table(migrationBuilder, "InstructorOfTheYear", "NominatorName! NominatorEmail! InstructorName! Reason! CreatedDate:date");
            Table(migrationBuilder, "PresentationCategories", "Name!");
            Table(migrationBuilder, "Presentations", Proposal + "Title Address City Province PostalZipCode Country Fax AudienceExperienceLevel References " +
                "ContactName ContactTitle ContactOrganization ContactAddress ContactCity ContactProvince ContactPostalZip ContactCountry " +
                "ContactWorkTelephone ContactFax ContactEmail");
            Table(migrationBuilder, "Speakers", Company + Registration + "SpeakingDate! CellPhone DietaryRequirements " + Attendee);
            Table(migrationBuilder, "TeamsOfTheYearAward", "Organization! NumberOfPayrollStaff Members NumberOfEmployees NominatorName! NominatorEmail! " +
                "Priorities Contributions Exceptional CreatedDate:date");
            Table(migrationBuilder, "Vendors", Company + Attendee);
            Table(migrationBuilder, "YearEnds", YearEndColumns);
            Table(migrationBuilder, "YearEndSessions", "Code Title StartDate:date EndDate:date RegistrationStatus");
            Table(migrationBuilder, "LeadershipAwards", Nomination);
            Table(migrationBuilder, "Fellows", Nomination);
            Table(migrationBuilder, "Fergusons", Nomination);
            // TrimEnd removes Proposal's trailing space, which would otherwise become an empty
            // token at the end of the list; Presentations needs no trim because more columns
            // follow Proposal there.
            Table(migrationBuilder, "Virtuals", Proposal.TrimEnd());
            Table(migrationBuilder, "ConferenceOptins", "FirstName! LastName! Email! OptIn:bool CreatedDate:date");
            // Format is a non-null int, and StartDate is a nullable DateTime, the only nullable
            // date column in this migration.
            Table(migrationBuilder, "VirtualPD", "Title! Description Format:int StartDate:date? Link");
        }

        /// <summary>
        /// Builds the operation directly instead of through migrationBuilder.CreateTable, so that
        /// columns can be added in a loop from the parsed list.
        /// </summary>
        internal static void Table(MigrationBuilder migrationBuilder, string name, string columns)
        {
            var table = new CreateTableOperation
            {
                Name = name,
                PrimaryKey = new AddPrimaryKeyOperation { Name = "PK_" + name, Table = name, Columns = new[] { "Id" } }
            };
            // Id is added before the listed columns and is the only primary-key column. Both
            // identity annotations are set so that SQL Server and MySQL-family providers each find
            // their own.
            var id = new AddColumnOperation { Name = "Id", Table = name, ClrType = typeof(int), IsNullable = false };
            id.AddAnnotation("SqlServer:Identity", "1, 1");
            id.AddAnnotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn);
            table.Columns.Add(id);
            // Every space starts a new token, so a doubled or trailing space yields an empty token
            // and a column with an empty name.
            foreach (var column in columns.Split(' '))
            {
                // Example: "CreatedDate:date" splits into the name CreatedDate and the type date,
                // while "Email!" has no colon and is treated as type string.
                var parts = column.Split(':');
                var type = parts.Length == 1 ? "string" : parts[1];
                // A trailing '?' is stripped before the type lookup, and any unknown type falls
                // back to string. A text column is nullable unless its name ends in '!'; any other
                // column is nullable only when its type ends in '?', and a '!' on its name is
                // simply trimmed. So "Email!" is a non-null string, "Format:int" a non-null int,
                // and "StartDate:date?" a nullable DateTime.
                table.Columns.Add(new AddColumnOperation
                {
                    Name = parts[0].TrimEnd('!'),
                    Table = name,
                    ClrType = type.TrimEnd('?') switch { "bool" => typeof(bool), "int" => typeof(int), "double" => typeof(double), "date" => typeof(DateTime), _ => typeof(string) },
                    IsNullable = type == "string" ? !parts[0].EndsWith('!') : type.EndsWith('?')
                });
            }
            // The table is queued only after all its columns are added, and tables are queued in
            // the order of the Table calls in Up.
            migrationBuilder.Operations.Add(table);
        }

        /// <summary>
        /// Reverting this migration drops all twenty-one tables along with every row in them. Nothing
        /// is recreated or backed up, so any data must be exported before rolling back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each name must exactly match the table as created, including the singular "Event",
            // "Gala" and "InstructorOfTheYear", or the drop fails.
            migrationBuilder.DropTable(
                name: "Bootcamps");

            // The drops follow the same order as the Table calls in Up, one per table, so a table
            // added there needs a matching drop here.
            migrationBuilder.DropTable(
                name: "Event");

            migrationBuilder.DropTable(
                name: "Exhibitors");

            migrationBuilder.DropTable(
                name: "Expos");

            migrationBuilder.DropTable(
                name: "FitnessEvaluators");

            migrationBuilder.DropTable(
                name: "FunNights");

            migrationBuilder.DropTable(
                name: "Gala");

            migrationBuilder.DropTable(
                name: "InstructorOfTheYear");

            migrationBuilder.DropTable(
                name: "PresentationCategories");

            migrationBuilder.DropTable(
                name: "Presentations");

            migrationBuilder.DropTable(
                name: "Speakers");

            migrationBuilder.DropTable(
                name: "TeamsOfTheYearAward");

            migrationBuilder.DropTable(
                name: "Vendors");

            migrationBuilder.DropTable(
                name: "YearEnds");

            migrationBuilder.DropTable(
                name: "YearEndSessions");

            migrationBuilder.DropTable(
                name: "LeadershipAwards");

            migrationBuilder.DropTable(
                name: "Fellows");

            migrationBuilder.DropTable(
                name: "Fergusons");

            migrationBuilder.DropTable(
                name: "Virtuals");

            migrationBuilder.DropTable(
                name: "ConferenceOptins");

            migrationBuilder.DropTable(
                name: "VirtualPD");
        }
    }
}
