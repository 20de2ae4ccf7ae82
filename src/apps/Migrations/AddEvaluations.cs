/*
 * Schema migration on CYTERELApplicationContext, applied by Database.Migrate when MigrateOnStart
 * is set: Up adds the users, evaluations, questions and scores tables, and Down drops them again.
 */
using apps.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace apps.Migrations
{
    /// <summary>
    /// The timestamp prefix of the migration id sets its place among the context's migrations.
    /// </summary>
    [DbContext(typeof(CYTERELApplicationContext))]
    [Migration("20240102000000_AddEvaluations")]
    public class AddEvaluations : Migration
    {
        /// <summary>
        /// Creates the tables of ApplicationDbContext (users, their evaluations and scores, the
        /// questions) in the site's database, the way MigrateToSQL creates the others.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            MigrateToSQL.Table(migrationBuilder, "Users", "FullName Roles");
            MigrateToSQL.Table(migrationBuilder, "Evaluation", "UserId:int?");
            MigrateToSQL.Table(migrationBuilder, "Question", "Name");
            MigrateToSQL.Table(migrationBuilder, "Score", "EvaluationId:int? QuestionId:int? NumericValue:double?");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops run in the reverse of Up's order, so Score, which holds EvaluationId and
            // QuestionId, goes first and Users last.
            migrationBuilder.DropTable(
                name: "Score");

            migrationBuilder.DropTable(
                name: "Question");

            migrationBuilder.DropTable(
                name: "Evaluation");

            migrationBuilder.DropTable(
                name: "Users");
        }
    }
}
