/*
 * Serves an admin downloads page: the GET loads each submission table into page properties, and
 * each named POST handler turns one table into an Excel file. Every handler writes one table into
 * a new single-sheet workbook with ClosedXML and returns the bytes as an .xlsx download. All
 * queries go through the one injected database context. Year-end registrations are the exception:
 * GetYearEndSessions joins each registration to its session by meeting code, and both the GET and
 * the year-end export use that joined list. The exports follow one pattern: header texts in row 1,
 * one row per record from row 2 down, then save to memory and return. A column added to an export
 * must therefore be added to both the header block and the loop, at the same column index.
 */
using apps.Context;
using apps.Models;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;

namespace apps.Pages.Admin;

/// <summary>
/// Razor Pages picks an OnPost&lt;Name&gt; method when a POST carries that handler name, so
/// renaming a method changes which form or button reaches it. The handlers keep no state between
/// requests beyond the context and can be called in any order.
/// </summary>
public class DownloadsModel : PageModel
{
	#region snippet_Properties
	/// <summary>
	/// Supplied by dependency injection for the request, and every query in the class runs on it. A
	/// DbContext does not allow overlapping operations, which is why OnGetAsync awaits each query
	/// before starting the next.
	/// </summary>
	private readonly CYTERELApplicationContext _db;

	public DownloadsModel(CYTERELApplicationContext db)
	{
		_db = db;
	}

	/// <summary>
	/// These lists are read by the Razor view. The joined year-end data reaches the view through
	/// YearEndRegistrations rather than through YearEnds or YearEndSessions.
	/// </summary>
	public IList<YearEnd> YearEnds { get; set; }
	public IList<YearEndSession> YearEndSessions { get; set; }
	public IList<YearEndViewModel> YearEndRegistrations { get; set; }
	 
	public IList<Models.Presentation> Presentations { get; set; }
	public IList<TeamOfTheYearAward> TeamOfTheYearAward { get; set; }
	public IList<Leadership> Leadership { get; set; }
	public IList<Virtual> Virtuals { get; set; }
	public List<Ferguson> Fergusons { get; set; }
	public List<Fellow> Fellows { get; set; }
	#endregion

	/// <summary>
	/// Fills the page's lists from the database. Id-descending order puts the highest Id first, so
	/// Ids 3, 7, 5 list as 7, 5, 3. Fellows and Fergusons have no OrderBy, so their rows come in
	/// whatever order the database returns.
	/// </summary>
	public async Task OnGetAsync()
	{
		// This list is built synchronously before the awaited queries, because GetYearEndSessions
		// calls ToList rather than ToListAsync.
		YearEndRegistrations = GetYearEndSessions();
		Presentations = await _db.Presentations.OrderByDescending(i => i.Id).ToListAsync();

		TeamOfTheYearAward = await _db.TeamsOfTheYearAward.OrderByDescending(i => i.Id).ToListAsync();

		Leadership = await _db.LeadershipAwards.OrderByDescending(i => i.Id).ToListAsync();

		Virtuals = await _db.Virtuals.OrderByDescending(i => i.Id).ToListAsync();

		Fellows = await _db.Fellows.ToListAsync();

		Fergusons = await _db.Fergusons.ToListAsync();
	}

	/// <summary>
	/// Inner-joins registrations to sessions where YearEnd.Meeting equals YearEndSession.Code. A
	/// registration whose Meeting matches no Code is left out. One that matches two sessions
	/// sharing a Code appears twice, once with each session's title and dates.
	/// </summary>
	public IList<YearEndViewModel> GetYearEndSessions()
	{
		// Session dates become strings here, so callers get display text rather than DateTime
		// values. The "MM/dd/yyyy" pattern puts the month first with zero padding, so 5 March 2024
		// becomes 03/05/2024. The slash is the current culture's date separator, so the text can
		// differ with the server's culture. ToList runs the query at once and returns an in-memory
		// list.
		var YearEndSesssionList = _db.YearEnds.Join(
			_db.YearEndSessions,
			ye => ye.Meeting,
			yes => yes.Code,
			(ye, yes) => new YearEndViewModel()
			{
				Meeting = ye.Meeting,
				Title = yes.Title,
				Code = yes.Code,
				First = ye.First,
				Last = ye.Last,
				Email = ye.Email,
				CyterelNumber = ye.CyterelNumber,
				Department = ye.Department,
				ManagerName = ye.ManagerName,
				StartDate = yes.StartDate.ToString("MM/dd/yyyy"),
				EndDate = yes.EndDate.ToString("MM/dd/yyyy"),
				HaveAttendedPreviousSession = ye.HaveAttendedPreviousSession,
				WouldLikeRecording = ye.WouldLikeRecording,
				CanSolicit = ye.CanSolicit,
				WillNotShare = ye.WillNotShare,
				CreatedDate = ye.CreatedDate
			}).ToList();
		// Returned as a List, so the year-end export can loop over it as often as needed without
		// querying again.
		return YearEndSesssionList;
	}

	/// <summary>
	/// POST handler that exports the Ferguson table as a seven-column sheet. It returns a file
	/// result instead of rendering the page, so the browser downloads the workbook and stays where
	/// it was.
	/// </summary>
	public IActionResult OnPostFerguson()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("Submissons");
			var subHeader = worksheet.Range("A1:G1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;
			worksheet.Row(1).Style.Alignment.WrapText = true;
			worksheet.Row(1).AdjustToContents();
			worksheet.Columns().AdjustToContents();
			// This counter starts at the first data row and grows after each record is written,
			// while later handlers start at the header row and grow before writing. Both put the
			// first record on row 2: three records land on rows 2, 3 and 4, and an empty table
			// leaves only the header row.
			int rowCount = 2;
			worksheet.Cell(1, 1).Value = "RowID";
			worksheet.Cell(1, 2).Value = "Nominator's Name";
			worksheet.Cell(1, 3).Value = "Nominator's Email";
			worksheet.Cell(1, 4).Value = "Candidate's Name";
			worksheet.Cell(1, 5).Value = "Nominee Email";
			worksheet.Cell(1, 6).Value = "Description";
			worksheet.Cell(1, 7).Value = "LinkedIn Link";
			// The whole table is loaded into memory synchronously before any cell is written.
			var collection = _db.Fergusons.ToList();

			foreach (var user in collection)
			{
				worksheet.Cell(rowCount, 1).Value = user.Id;
				worksheet.Cell(rowCount, 2).Value = user.NominatorName;
				worksheet.Cell(rowCount, 3).Value = user.NominatorEmail;
				worksheet.Cell(rowCount, 4).Value = user.NomineeName;
				worksheet.Cell(rowCount, 5).Value = user.NomineeEmail;
				worksheet.Cell(rowCount, 6).Value = user.HowHasDemonstratedLeadership;
				worksheet.Cell(rowCount, 7).Value = user.LinkedInLink;
				rowCount++;
			}

			// The workbook is serialized into memory. ToArray copies the bytes out, so the array
			// stays valid after the stream and the workbook are disposed at the end of their using
			// scopes.
			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			// File with a content type and a file name makes the response a download of these
			// bytes under that name, with the spreadsheet MIME type so Excel can open it.
			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "DanaWhitfieldAward.xlsx");
		}
	}
	/// <summary>
	/// Follows the same steps and header texts as OnPostFerguson but reads the Fellows table. It
	/// uses the same property names, so the seven columns hold the same kinds of values in both
	/// files.
	/// </summary>
	public IActionResult OnPostFellow()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("Submissons");
			var subHeader = worksheet.Range("A1:G1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;
			worksheet.Row(1).Style.Alignment.WrapText = true;
			worksheet.Row(1).AdjustToContents();
			worksheet.Columns().AdjustToContents();
			int rowCount = 2;
			worksheet.Cell(1, 1).Value = "RowID";
			worksheet.Cell(1, 2).Value = "Nominator's Name";
			worksheet.Cell(1, 3).Value = "Nominator's Email";
			worksheet.Cell(1, 4).Value = "Candidate's Name";
			worksheet.Cell(1, 5).Value = "Nominee Email";
			worksheet.Cell(1, 6).Value = "Description";
			worksheet.Cell(1, 7).Value = "LinkedIn Link";
			var collection = _db.Fellows.ToList();

			foreach (var user in collection)
			{
				worksheet.Cell(rowCount, 1).Value = user.Id;
				worksheet.Cell(rowCount, 2).Value = user.NominatorName;
				worksheet.Cell(rowCount, 3).Value = user.NominatorEmail;
				worksheet.Cell(rowCount, 4).Value = user.NomineeName;
				worksheet.Cell(rowCount, 5).Value = user.NomineeEmail;
				worksheet.Cell(rowCount, 6).Value = user.HowHasDemonstratedLeadership;
				worksheet.Cell(rowCount, 7).Value = user.LinkedInLink;
				rowCount++;
			}

			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Fellow.xlsx");
		}
	}
	/// <summary>
	/// Exports every leadership award with the same seven fields as the nomination exports, under
	/// upper-case, underscore-joined header names.
	/// </summary>
	public IActionResult OnPostLeadershipAward()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("AllLeadershipAwards");
			var subHeader = worksheet.Range("A1:G1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;
			worksheet.Rows(1, 2).Style.Alignment.WrapText = true;
			worksheet.Rows(1, 2).AdjustToContents();
			worksheet.Columns(1, 18).AdjustToContents();
			// Starts on the header row. Each pass of the loop increments before writing, so the
			// first award goes to row 2, and after the loop the counter equals the last filled row
			// (record count plus one).
			int rowCount = 1;
			worksheet.Cell(rowCount, 1).Value = "ID";
			worksheet.Cell(rowCount, 2).Value = "NOMINATOR_NAME";
			worksheet.Cell(rowCount, 3).Value = "NOMINATOR_EMAIL";
			worksheet.Cell(rowCount, 4).Value = "NOMINEE_NAME";
			worksheet.Cell(rowCount, 5).Value = "NOMINEE_EMAIL";
			worksheet.Cell(rowCount, 6).Value = "HOW_HAS_DEMONSTRATED_LEADERSHIP";
			worksheet.Cell(rowCount, 7).Value = "LINKED_IN_LINK";

			var collection = _db.LeadershipAwards.ToList();

			foreach (var user in collection)
			{
				rowCount++;
				worksheet.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
				worksheet.Cell(rowCount, 1).Value = user.Id;
				worksheet.Cell(rowCount, 2).Value = user.NominatorName;
				worksheet.Cell(rowCount, 3).Value = user.NominatorEmail;
				worksheet.Cell(rowCount, 4).Value = user.NomineeName;
				worksheet.Cell(rowCount, 5).Value = user.NomineeEmail;
				worksheet.Cell(rowCount, 6).Value = user.HowHasDemonstratedLeadership;
				worksheet.Cell(rowCount, 7).Value = user.LinkedInLink;
			}


			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "LeadershipAwards.xlsx");
		}
	}

	/// <summary>
	/// Exports team-of-the-year nominations as eleven columns: organization and staff counts,
	/// nominator details, three free-text answers and the creation timestamp.
	/// </summary>
	public IActionResult OnPostTeamOfYear()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("AllYearEndRegistrations");
			var subHeader = worksheet.Range("A1:M1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;
			worksheet.Rows(1, 2).Style.Alignment.WrapText = true;

			worksheet.Rows(1, 2).AdjustToContents();
			worksheet.Columns(1, 18).AdjustToContents();
			int rowCount = 1;
			worksheet.Cell(rowCount, 1).Value = "ID";
			worksheet.Cell(rowCount, 2).Value = "ORGANIZATION";
			worksheet.Cell(rowCount, 3).Value = "NUMBER_OF_PAYROLL_STAFF";
			worksheet.Cell(rowCount, 4).Value = "MEMBERS";
			worksheet.Cell(rowCount, 5).Value = "NUMBER_OF_EMPLOYEES";
			worksheet.Cell(rowCount, 6).Value = "NOMINATOR_NAME";
			worksheet.Cell(rowCount, 7).Value = "NOMINATOR_EMAIL";
			worksheet.Cell(rowCount, 8).Value = "PRIORITIES";
			worksheet.Cell(rowCount, 9).Value = "CONTRIBUTIONS";
			worksheet.Cell(rowCount, 10).Value = "EXCEPTIONAL";
			worksheet.Cell(rowCount, 11).Value = "CREATED_DATE";

			var collection = _db.TeamsOfTheYearAward.ToList();

			foreach (var user in collection)
			{
				rowCount++;
				worksheet.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
				worksheet.Cell(rowCount, 1).Value = user.Id;
				worksheet.Cell(rowCount, 2).Value = user.Organization;
				worksheet.Cell(rowCount, 3).Value = user.NumberOfPayrollStaff;
				worksheet.Cell(rowCount, 4).Value = user.Members;
				worksheet.Cell(rowCount, 5).Value = user.NumberOfEmployees;
				worksheet.Cell(rowCount, 6).Value = user.NominatorName;
				worksheet.Cell(rowCount, 7).Value = user.NominatorEmail;
				worksheet.Cell(rowCount, 8).Value = user.Priorities;
				worksheet.Cell(rowCount, 9).Value = user.Contributions;
				worksheet.Cell(rowCount, 10).Value = user.Exceptional;
				// The timestamp is written as text in 12-hour form with an AM/PM designator. For
				// example, 14:05 on 5 March 2024 becomes 03/05/2024 02:05 PM. Because it is a
				// string, the cell holds text rather than an Excel date value.
				worksheet.Cell(rowCount, 11).Value = user.CreatedDate.ToString("MM/dd/yyyy hh:mm tt");
			}


			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "TeamOfTheYearAward.xlsx");
		}
	}

	/// <summary>
	/// Exports the Virtuals table as 27 columns: identity and contact fields, one column per
	/// category flag, then the free-text category, description, presentation history, fees and
	/// submission time.
	/// </summary>
	public IActionResult OnPostThoughtLeadership()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("Submissions");
			var subHeader = worksheet.Range("A1:AA1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;

			worksheet.Rows(1, 2).Style.Alignment.WrapText = true;
			worksheet.Rows(1, 2).AdjustToContents();
			worksheet.Columns(1, 18).AdjustToContents();
			int rowCount = 1;
			worksheet.Cell(rowCount, 1).Value = "Id";
			worksheet.Cell(rowCount, 2).Value = "Name";
			worksheet.Cell(rowCount, 3).Value = "CYTEREL Number";
			worksheet.Cell(rowCount, 4).Value = "Organization";
			worksheet.Cell(rowCount, 5).Value = "Work Telephone";
			worksheet.Cell(rowCount, 6).Value = "Email";
			worksheet.Cell(rowCount, 7).Value = "Speaker Biography";
			worksheet.Cell(rowCount, 8).Value = "Presentation Title";
			worksheet.Cell(rowCount, 9).Value = "Category - Legislation/Compliance";
			worksheet.Cell(rowCount, 10).Value = "Category - Technology";
			worksheet.Cell(rowCount, 11).Value = "Category - Senior Management/Leadership";
			worksheet.Cell(rowCount, 12).Value = "Category - Payroll Best Practices";
			worksheet.Cell(rowCount, 13).Value = "Category - Managing Payroll";
			worksheet.Cell(rowCount, 14).Value = "Category - Government";
			worksheet.Cell(rowCount, 15).Value = "Category - Global Payroll Issues and Trends/GIG Economy";
			worksheet.Cell(rowCount, 16).Value = "Category - Leadership Strategies";
			worksheet.Cell(rowCount, 17).Value = "Category - Compliance, HR and Payroll";
			worksheet.Cell(rowCount, 18).Value = "Category - Benefits and Compensation";
			worksheet.Cell(rowCount, 19).Value = "Category - Personal and Professional Development";
			worksheet.Cell(rowCount, 20).Value = "Category - American Payroll";
			worksheet.Cell(rowCount, 21).Value = "Category - Other";
			worksheet.Cell(rowCount, 22).Value = "Presentation Category - Other";
			worksheet.Cell(rowCount, 23).Value = "Presentation Description";
			worksheet.Cell(rowCount, 24).Value = "Presentation History";
			worksheet.Cell(rowCount, 25).Value = "Presentation History Yes";
			worksheet.Cell(rowCount, 26).Value = "Fee Details";
			worksheet.Cell(rowCount, 27).Value = "Submitted On";

			// Loaded in full and unordered. Column 27 takes SubmittedOn as stored, without the
			// explicit formatting the team export applies.
			var tl = _db.Virtuals.ToList();

			foreach (var user in tl)
			{
				rowCount++;
				worksheet.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
				worksheet.Cell(rowCount, 1).Value = user.Id;
				worksheet.Cell(rowCount, 2).Value = user.Name;
				worksheet.Cell(rowCount, 3).Value = user.CyterelNumber;
				worksheet.Cell(rowCount, 4).Value = user.Organization;
				worksheet.Cell(rowCount, 5).Value = user.WorkTelephone;
				worksheet.Cell(rowCount, 6).Value = user.Email;
				worksheet.Cell(rowCount, 7).Value = user.SpeakerBiography;
				worksheet.Cell(rowCount, 8).Value = user.PresentationTitle;
				worksheet.Cell(rowCount, 9).Value = user.Category_LegislationCompliance;
				worksheet.Cell(rowCount, 10).Value = user.Category_Technology;
				worksheet.Cell(rowCount, 11).Value = user.Category_SeniorManagementLeadership;
				worksheet.Cell(rowCount, 12).Value = user.Category_PayrollBestPractices;
				worksheet.Cell(rowCount, 13).Value = user.Category_ManagingPayroll;
				worksheet.Cell(rowCount, 14).Value = user.Category_Government;
				worksheet.Cell(rowCount, 15).Value = user.Category_GlobalPayrollIssuesandTrendsGIGEconomy;
				worksheet.Cell(rowCount, 16).Value = user.Category_LeadershipStrategies;
				worksheet.Cell(rowCount, 17).Value = user.Category_ComplianceHRandPayroll;
				worksheet.Cell(rowCount, 18).Value = user.Category_BenefitsandCompensation;
				worksheet.Cell(rowCount, 19).Value = user.Category_PersonalandProfessionalDevelopment;
				worksheet.Cell(rowCount, 20).Value = user.Category_AmericanPayroll;
				worksheet.Cell(rowCount, 21).Value = user.Category_Other;
				worksheet.Cell(rowCount, 22).Value = user.PresentationCategoryOther;
				worksheet.Cell(rowCount, 23).Value = user.PresentationDescription;
				worksheet.Cell(rowCount, 24).Value = user.PresentationHistory;
				worksheet.Cell(rowCount, 25).Value = user.PresentationHistoryYes;
				worksheet.Cell(rowCount, 26).Value = user.FeeDetails;
				worksheet.Cell(rowCount, 27).Value = user.SubmittedOn;
			}
			// Sets text wrapping on rows 1 and 2 again, now that the header and the first record
			// have been written into them.
			worksheet.Rows(1, 2).Style.Alignment.WrapText = true;
			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "ThoughtLeadershipegistrations.xlsx");
		}
	}

	/// <summary>
	/// Exports year-end registrations through GetYearEndSessions, so the sheet holds the same rows
	/// as the page. Only registrations whose meeting matches a session appear, and their start and
	/// end dates are already MM/dd/yyyy text.
	/// </summary>
	public IActionResult OnPostYEExcel()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("AllYearEndRegistrations");
			var subHeader = worksheet.Range("A1:N1");
			subHeader.Style.Font.Bold = true;
			subHeader.Style.Fill.BackgroundColor = XLColor.Aqua;
			worksheet.Rows(1, 2).Style.Alignment.WrapText = true;
			worksheet.Rows(1, 2).AdjustToContents();
			worksheet.Columns(1, 18).AdjustToContents();
			int rowCount = 1;
			worksheet.Cell(rowCount, 1).Value = "CODE";
			worksheet.Cell(rowCount, 2).Value = "TITLE";
			worksheet.Cell(rowCount, 3).Value = "FIRST";
			worksheet.Cell(rowCount, 4).Value = "LAST";
			worksheet.Cell(rowCount, 5).Value = "EMAIL";
			worksheet.Cell(rowCount, 6).Value = "NPINUMBER";
			worksheet.Cell(rowCount, 7).Value = "DEPARTMENT";
			worksheet.Cell(rowCount, 8).Value = "MANAGERNAME";
			worksheet.Cell(rowCount, 9).Value = "STARTDATE";
			worksheet.Cell(rowCount, 10).Value = "ENDDATE";
			worksheet.Cell(rowCount, 11).Value = "HAVEATTENDEDPREVIOUSSESSION";
			worksheet.Cell(rowCount, 12).Value = "WOULDLIKERECORDING";
			worksheet.Cell(rowCount, 13).Value = "CANSOLICIT";
			worksheet.Cell(rowCount, 14).Value = "WILLNOTSHARE";
			worksheet.Cell(rowCount, 15).Value = "CREATEDDATE";

			// Runs the join again for this request, so the export reflects the database at
			// download time, not what the page showed earlier.
			var yeList = GetYearEndSessions();

			foreach (var user in yeList)
			{
				rowCount++;
				worksheet.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
				worksheet.Cell(rowCount, 1).Value = user.Code;
				worksheet.Cell(rowCount, 2).Value = user.Title;
				worksheet.Cell(rowCount, 3).Value = user.First;
				worksheet.Cell(rowCount, 4).Value = user.Last;
				worksheet.Cell(rowCount, 5).Value = user.Email;
				// CyterelNumber goes under the sixth header, so the two must stay in the same
				// position if columns are reordered.
				worksheet.Cell(rowCount, 6).Value = user.CyterelNumber;
				worksheet.Cell(rowCount, 7).Value = user.Department;
				worksheet.Cell(rowCount, 8).Value = user.ManagerName;
				worksheet.Cell(rowCount, 9).Value = user.StartDate;
				worksheet.Cell(rowCount, 10).Value = user.EndDate;
				// For a bool, ToString gives True or False, so these four flag columns hold text
				// rather than Excel booleans.
				worksheet.Cell(rowCount, 11).Value = user.HaveAttendedPreviousSession.ToString();
				worksheet.Cell(rowCount, 12).Value = user.WouldLikeRecording.ToString();
				worksheet.Cell(rowCount, 13).Value = user.CanSolicit.ToString();
				worksheet.Cell(rowCount, 14).Value = user.WillNotShare.ToString();
				worksheet.Cell(rowCount, 15).Value = user.CreatedDate;
			}


			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "YearEndRegistrations.xlsx");
		}
	}

	/// <summary>
	/// Exports conference speaker applications as 46 columns. The speaker's name comes first and
	/// there is no Id column. Then come address and contact data, the category flags, the
	/// description and history, references, a second contact block, fees and the submission date.
	/// </summary>
	public IActionResult OnPostPExcel()
	{
		using (var workbook = new XLWorkbook())
		{
			var worksheet = workbook.Worksheets.Add("Speakers");
			var subHeader = worksheet.Range("A1:AT1");

			worksheet.Rows(1, 2).AdjustToContents();
			worksheet.Columns(1, 45).AdjustToContents();
			// Header cells use the literal row 1. The counter starts at 1 only so that the
			// increment at the top of the loop sends the first presentation to row 2.
			int rowCount = 1;
			worksheet.Cell(1, 1).Value = "Name";
			worksheet.Cell(1, 2).Value = "CYTEREL Member ID";
			worksheet.Cell(1, 3).Value = "Title";
			worksheet.Cell(1, 4).Value = "Organization";
			worksheet.Cell(1, 5).Value = "Address";
			worksheet.Cell(1, 6).Value = "City";
			worksheet.Cell(1, 7).Value = "Province/State";
			worksheet.Cell(1, 8).Value = "Postal/Zip";
			worksheet.Cell(1, 9).Value = "Country";
			worksheet.Cell(1, 10).Value = "Work Telephone";
			worksheet.Cell(1, 11).Value = "Fax";
			worksheet.Cell(1, 12).Value = "Email";
			worksheet.Cell(1, 13).Value = "Speaker Biography";
			worksheet.Cell(1, 14).Value = "Presentation Title";
			worksheet.Cell(1, 15).Value = "Category - Legislation/Compliance";
			worksheet.Cell(1, 16).Value = "Category - Technology";
			worksheet.Cell(1, 17).Value = "Category - Senior Management/Leadership";
			worksheet.Cell(1, 18).Value = "Category - Payroll Best Practices";
			worksheet.Cell(1, 19).Value = "Category - Managing Payroll";
			worksheet.Cell(1, 20).Value = "Category - Government";
			worksheet.Cell(1, 21).Value = "Category - Global Payroll Issues and Trends/GIG Economy";
			worksheet.Cell(1, 22).Value = "Category - Leadership Strategies";
			worksheet.Cell(1, 23).Value = "Category - Compliance, HR and Payroll";
			worksheet.Cell(1, 24).Value = "Category - Benefits and Compensation";
			worksheet.Cell(1, 25).Value = "Category - Personal and Professional Development";
			worksheet.Cell(1, 26).Value = "Category - American Payroll";
			worksheet.Cell(1, 27).Value = "Category - Other";
			worksheet.Cell(1, 28).Value = "Presentation Category - Other";
			worksheet.Cell(1, 29).Value = "Presentation Description";
			worksheet.Cell(1, 30).Value = "Audience Experience Level";
			worksheet.Cell(1, 31).Value = "Presentation History";
			worksheet.Cell(1, 32).Value = "Presentation History Yes";
			worksheet.Cell(1, 33).Value = "References";
			worksheet.Cell(1, 34).Value = "Contact Name";
			worksheet.Cell(1, 35).Value = "Contact Title";
			worksheet.Cell(1, 36).Value = "Contact Organization";
			worksheet.Cell(1, 37).Value = "Contact Address";
			worksheet.Cell(1, 38).Value = "Contact City";
			worksheet.Cell(1, 39).Value = "Contact Province";
			worksheet.Cell(1, 40).Value = "Contact Postal/Zip Code";
			worksheet.Cell(1, 41).Value = "Contact Country";
			worksheet.Cell(1, 42).Value = "Contact Work Telephone";
			worksheet.Cell(1, 43).Value = "Contact Fax";
			worksheet.Cell(1, 44).Value = "Contact Email";
			worksheet.Cell(1, 45).Value = "Fee Details";
			worksheet.Cell(1, 46).Value = "Submitted Date";

			// Every presentation is read into memory at once, and the rows follow the order the
			// database returns.
			var presentations = _db.Presentations.ToList();

			foreach (var presentation in presentations)
			{
				rowCount++;
				worksheet.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
				worksheet.Cell(rowCount, 1).Value = presentation.Name;
				worksheet.Cell(rowCount, 2).Value = presentation.CyterelNumber;
				worksheet.Cell(rowCount, 3).Value = presentation.Title;
				worksheet.Cell(rowCount, 4).Value = presentation.Organization;
				worksheet.Cell(rowCount, 5).Value = presentation.Address;
				worksheet.Cell(rowCount, 6).Value = presentation.City;
				worksheet.Cell(rowCount, 7).Value = presentation.Province;
				worksheet.Cell(rowCount, 8).Value = presentation.PostalZipCode;
				worksheet.Cell(rowCount, 9).Value = presentation.Country;
				worksheet.Cell(rowCount, 10).Value = presentation.WorkTelephone;
				worksheet.Cell(rowCount, 11).Value = presentation.Fax;
				worksheet.Cell(rowCount, 12).Value = presentation.Email;
				worksheet.Cell(rowCount, 13).Value = presentation.SpeakerBiography;
				worksheet.Cell(rowCount, 14).Value = presentation.PresentationTitle;
				worksheet.Cell(rowCount, 15).Value = presentation.Category_LegislationCompliance;
				worksheet.Cell(rowCount, 16).Value = presentation.Category_Technology;
				worksheet.Cell(rowCount, 17).Value = presentation.Category_SeniorManagementLeadership;
				worksheet.Cell(rowCount, 18).Value = presentation.Category_PayrollBestPractices;
				worksheet.Cell(rowCount, 19).Value = presentation.Category_ManagingPayroll;
				worksheet.Cell(rowCount, 20).Value = presentation.Category_Government;
				worksheet.Cell(rowCount, 21).Value = presentation.Category_GlobalPayrollIssuesandTrendsGIGEconomy;
				worksheet.Cell(rowCount, 22).Value = presentation.Category_LeadershipStrategies;
				worksheet.Cell(rowCount, 23).Value = presentation.Category_ComplianceHRandPayroll;
				worksheet.Cell(rowCount, 24).Value = presentation.Category_BenefitsandCompensation;
				worksheet.Cell(rowCount, 25).Value = presentation.Category_PersonalandProfessionalDevelopment;
				worksheet.Cell(rowCount, 26).Value = presentation.Category_AmericanPayroll;
				worksheet.Cell(rowCount, 27).Value = presentation.Category_Other;
				worksheet.Cell(rowCount, 28).Value = presentation.PresentationCategoryOther;
				worksheet.Cell(rowCount, 29).Value = presentation.PresentationDescription;
				worksheet.Cell(rowCount, 30).Value = presentation.AudienceExperienceLevel;
				worksheet.Cell(rowCount, 31).Value = presentation.PresentationHistory;
				worksheet.Cell(rowCount, 32).Value = presentation.PresentationHistoryYes;
				worksheet.Cell(rowCount, 33).Value = presentation.References;
				worksheet.Cell(rowCount, 34).Value = presentation.ContactName;
				worksheet.Cell(rowCount, 35).Value = presentation.ContactTitle;
				worksheet.Cell(rowCount, 36).Value = presentation.ContactOrganization;
				worksheet.Cell(rowCount, 37).Value = presentation.ContactAddress;
				worksheet.Cell(rowCount, 38).Value = presentation.ContactCity;
				worksheet.Cell(rowCount, 39).Value = presentation.ContactProvince;
				worksheet.Cell(rowCount, 40).Value = presentation.ContactPostalZip;
				worksheet.Cell(rowCount, 41).Value = presentation.ContactCountry;
				worksheet.Cell(rowCount, 42).Value = presentation.ContactWorkTelephone;
				worksheet.Cell(rowCount, 43).Value = presentation.ContactFax;
				worksheet.Cell(rowCount, 44).Value = presentation.ContactEmail;
				worksheet.Cell(rowCount, 45).Value = presentation.FeeDetails;
				worksheet.Cell(rowCount, 46).Value = presentation.SubmittedOn;
			}


			using var stream = new MemoryStream();
			workbook.SaveAs(stream);
			var content = stream.ToArray();

			return File(content, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "ConferenceSpeakerApplications.xlsx");
		}
	}

	/// <summary>
	/// Nested shape for one registration together with its session's title and dates. Unlike the
	/// view model built in GetYearEndSessions, its dates are DateTime? values rather than
	/// preformatted strings. Every field except Id can hold null.
	/// </summary>
	public class YearEndCustom
	{
		public int Id { get; set; }

		/// <summary>
		/// Carries the same meeting value that GetYearEndSessions matches against
		/// YearEndSession.Code.
		/// </summary>
		public string? Meeting { get; set; }

		public string? First { get; set; }

		public string? Last { get; set; }

		public string? Email { get; set; }

		public string? CyterelNumber { get; set; }

		public string? Department { get; set; }

		public string? Title { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		public bool? HaveAttendedPreviousSession { get; set; }

		public bool? WouldLikeRecording { get; set; }

		public bool? CanSolicit { get; set; }

		public bool? WillNotShare { get; set; }

		public DateTime? CreatedDate { get; set; }
	}
}
