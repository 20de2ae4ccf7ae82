using Microsoft.EntityFrameworkCore.Migrations;

namespace apps.Migrations
{
    public partial class MigrateToSQL : Migration
    {
        /// <summary>
        /// Reverting this migration drops all fifteen tables along with every row in them. Nothing
        /// is recreated or backed up, so any data must be exported before rolling back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each name must exactly match the table as created, including the singular "Event",
            // "Gala" and "InstructorOfTheYear", or the drop fails.
            migrationBuilder.DropTable(
                name: "Bootcamps");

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
        }
    }
}
