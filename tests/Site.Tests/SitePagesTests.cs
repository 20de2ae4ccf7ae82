/*
 * Further SiteTests cases: the ranking in the Instructor of the Year export, a link on the
 * call-for-presentations page, and a hidden column on the downloads page. The export test seeds
 * users through ApplicationDbContext and reads the returned workbook with ClosedXML.
 */
using apps.Data;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;

namespace Site.Tests;

public partial class SiteTests
{
    [Fact]
    public async Task InstructorOfTheYear_export_ranks_instructors_by_their_average_score()
    {
        var clarity = new Question { Name = "Clarity" };
        var feedback = new Question { Name = "Feedback" };
        // Each inner array is one evaluation. A negative value becomes a Feedback score of its
        // absolute value; any other value is a Clarity score.
        User Rated(string name, string roles, params double[][] evaluations) => new User
        {
            FullName = name + site.Run, Roles = roles,
            Evaluations = evaluations.Select(e => new Evaluation { Scores = e.Select(v => new Score { Question = v < 0 ? feedback : clarity, NumericValue = Math.Abs(v) }).ToList() }).ToList()
        };
        using (var scope = site.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            // Bob's feedback score (-1: the Feedback question, value 1) would put him below Ann if it counted.
            db.Users.AddRange(Rated("Ann", "Instructor", [4], [3]), Rated("Bob", "Instructor", [5, -1]),
                Rated("Cy", "Student", [5]), Rated("Dee", "Instructor", [2]));
            db.SaveChanges();
        }

        var response = await SiteFixture.Post(client, "/InstructorOfTheYear", "Export");

        using var workbook = new XLWorkbook(await response.Content.ReadAsStreamAsync());
        // Only Instructor users are ranked and only Clarity scores are averaged. The
        // two-evaluation instructor gets (4 + 3) / 2 = 3.50, the instructor with a Feedback 1
        // keeps 5.00, the last gets 2.00, and the Student is left out.
        Assert.Equal(new[] { "Rank Full Name Average Score", $"1 Bob{site.Run} 5.00", $"2 Ann{site.Run} 3.50", $"3 Dee{site.Run} 2.00" },
            workbook.Worksheet(1).RowsUsed().Select(r => string.Join(" ", r.Cells(1, 3).Select(c => c.GetString()))));
    }

    [Fact]
    public async Task CallForPresentations_links_to_its_terms_page()
    {
        Assert.Contains("<a href=\"/CallForPresentationTermsConditions\">Terms and Conditions</a>", await client.GetStringAsync("/CallForPresentations"));
    }

    [Fact]
    public async Task Downloads_tables_leave_out_columns_marked_not_to_show()
    {
        var page = await client.GetStringAsync("/Admin/Downloads");

        // Meeting is expected among the table headers, while Id is expected to be hidden.
        Assert.Contains("<th>Meeting</th>", page);
        Assert.DoesNotContain("<th>Id</th>", page);
    }
}
