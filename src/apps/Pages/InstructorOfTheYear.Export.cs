/*
 * Exports the ten instructors with the highest average numeric evaluation score as an Excel
 * download. OnPostExport queries Instructor-role users, averages their numeric non-Feedback
 * scores, writes ranked rows to a ClosedXML worksheet and returns the saved bytes as a file.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using apps.Data;
using System.IO;
using System.Linq;

namespace apps.Pages
{
    public partial class InstructorOfTheYearModel : PageModel
    {
        private readonly ApplicationDbContext _users;

        public IActionResult OnPostExport()
        {
            // The double? cast lets Average return null rather than throw when an instructor has
            // no qualifying scores.
            var instructors = _users.Users
                .Where(u => u.Roles.Contains("Instructor"))
                .Select(u => new
                {
                    Instructor = u,
                    AverageScore = u.Evaluations
                        .SelectMany(e => e.Scores)
                        .Where(s => s.Question.Name != "Feedback" && s.NumericValue.HasValue)
                        .Average(s => (double?)s.NumericValue.Value)
                })
                .OrderByDescending(x => x.AverageScore)
                .Take(10)
                .ToList();

            var workbook = new XLWorkbook();
            var worksheet = workbook.Worksheets.Add("Instructor of the Year");

            worksheet.Cell(1, 1).Value = "Rank";
            worksheet.Cell(1, 2).Value = "Full Name";
            worksheet.Cell(1, 3).Value = "Average Score";

            for (int i = 0; i < instructors.Count; i++)
            {
                // Row 1 holds headers, so instructor i goes to row i + 2 with rank i + 1.
                worksheet.Cell(i + 2, 1).Value = i + 1;
                worksheet.Cell(i + 2, 2).Value = instructors[i].Instructor.FullName;
                // Averages become two-decimal text, e.g. 4.567 as "4.57"; a null average leaves
                // the cell empty.
                worksheet.Cell(i + 2, 3).Value = instructors[i].AverageScore?.ToString("F2") ?? string.Empty;
            }

            using (var stream = new MemoryStream())
            {
                workbook.SaveAs(stream);
                // ToArray copies the bytes out before the using block disposes the stream.
                var content = stream.ToArray();
                return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "InstructorOfTheYear.xlsx");
            }
        }
    }
}
