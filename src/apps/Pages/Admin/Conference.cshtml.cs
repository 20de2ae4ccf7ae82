/*
 * Serves an admin page that lists conference registrations and exports them as Excel downloads. On
 * GET, OnGetAsync reads seven registration tables from the injected database context, newest first
 * by Id, into public list properties for the view. Each POST handler builds a ClosedXML workbook
 * from one table: one styled header row, then one row per record with a fixed column order, then
 * the workbook is saved to memory and returned as an .xlsx file. The handlers share only the
 * context and keep no state between requests, so they can be called in any order and each export
 * reflects the table when it is requested.
 */
using apps.Context;
using apps.Models;
using apps.Models.Conference;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace apps.Pages.Admin
{
    /// <summary>
    /// Razor Pages picks a POST handler by name, so a form posting handler "FunNightExcel" reaches
    /// OnPostFunNightExcel; SpeakersExcel and SpeakerExcel are two separate handlers that both read
    /// the Speakers table.
    /// </summary>
    public class ConferenceModel : PageModel
    {
        /// <summary>
        /// The database context arrives through the constructor and is used by both the GET load
        /// and every export; all of its queries run one after another on the same instance.
        /// </summary>
        private readonly CYTERELApplicationContext _context;

        /// <summary>
        /// Dependency injection supplies the context, and it is stored without any other setup, so
        /// the page has no state of its own until a handler runs.
        /// </summary>
        public ConferenceModel(CYTERELApplicationContext context)
        {
            _context = context; 
        }

        /// <summary>
        /// Bootcamp through FunNight below stay null until OnGetAsync assigns them, so they hold
        /// data only on a GET, not after a POST export.
        /// </summary>
        public IList<Bootcamp> Bootcamp { get; set; }
        public IList<Exhibitor> Exhibitor { get; set; }
        public IList<Expo> Expo { get; set; }
        public IList<Speaker> Speaker { get; set; }
        public IList<Vendor> Vendor { get; set; }
        public IList<FunNight> FunNight { get; set; }
        /// <summary>
        /// Teams is loaded in OnGetAsync like the other lists, but no export handler here reads the
        /// award table.
        /// </summary>
        public IList<TeamOfTheYearAward> Teams { get; set; }

        /// <summary>
        /// Each list is a separate full-table query ordered by Id descending, so the newest
        /// registration (highest Id) comes first; for example, Ids 1, 2, 3 display as 3, 2, 1.
        /// </summary>
        public async Task OnGetAsync()
        {
            // The queries are awaited one at a time because one EF Core context does not allow
            // overlapping async operations; starting them together and awaiting afterwards would
            // throw.
            Bootcamp = await _context.Bootcamps.OrderByDescending(x => x.Id).ToListAsync();

            Exhibitor = await _context.Exhibitors.OrderByDescending(i => i.Id).ToListAsync();

            Expo = await _context.Expos.OrderByDescending(i => i.Id).ToListAsync();

            Speaker = await _context.Speakers.OrderByDescending(i => i.Id).ToListAsync();

            Vendor = await _context.Vendors.OrderByDescending(i => i.Id).ToListAsync();

            FunNight = await _context.FunNights.OrderByDescending(i => i.Id).ToListAsync();

            Teams = await _context.TeamsOfTheYearAward.OrderByDescending(i => i.Id).ToListAsync();
        }

        /// <summary>
        /// Builds FunNightRegistrations.xlsx from every FunNight row, with 16 columns and no
        /// organization fields, unlike the Bootcamp, Vendor and Expo exports.
        /// </summary>
        public IActionResult OnPostFunNightExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                // The sheet name is the tab label inside the file; the download name is set
                // separately in the File call at the end.
                var ws = wb.Worksheets.Add("FunNight");

                // The bold aqua styling covers A1:R1, which is columns 1 to 18, while this sheet
                // has only 16 headers, so Q1 and R1 are styled but stay empty.
                var header = ws.Range("A1:R1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                // Text wrapping is set on row 1 (headers) and row 2 (the first record); later data
                // rows keep the default.
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                ws.Columns(1, 18).AdjustToContents();

                // Row 1 holds the headers, and ClosedXML counts rows and columns from 1, so these
                // headers fill A1 through P1.
                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 3).Value = "FIRST_NAME";
                ws.Cell(rowCount, 4).Value = "LAST_NAME";
                ws.Cell(rowCount, 5).Value = "BADGE";
                ws.Cell(rowCount, 6).Value = "TITLE";
                ws.Cell(rowCount, 7).Value = "ADDRESS";
                ws.Cell(rowCount, 8).Value = "CITY";
                ws.Cell(rowCount, 9).Value = "PROVINCE";
                ws.Cell(rowCount, 10).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 11).Value = "EMAIL";
                ws.Cell(rowCount, 12).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 13).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 14).Value = "ACCESSIBILITY";
                ws.Cell(rowCount, 15).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 16).Value = "CAN_SOLICIT";

                // ToList reads the whole table into memory before any rows are written, with no
                // ordering, so rows follow the order the database returns; an empty table gives a
                // file with only the header row.
                foreach (FunNight i in _context.FunNights.ToList())
                {
                    // The counter rises before each record is written, so the first record lands
                    // on row 2 and the third on row 4.
                    rowCount++;
                    // This sets the worksheet-wide outside border style again on every pass, so it
                    // runs once per record rather than once per sheet.
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 3).Value = i.FirstName;
                    ws.Cell(rowCount, 4).Value = i.LastName;
                    ws.Cell(rowCount, 5).Value = i.BadgeName;
                    ws.Cell(rowCount, 6).Value = i.Title;
                    ws.Cell(rowCount, 7).Value = i.Address;
                    ws.Cell(rowCount, 8).Value = i.City;
                    ws.Cell(rowCount, 9).Value = i.Province;
                    ws.Cell(rowCount, 10).Value = i.PostalCode;
                    ws.Cell(rowCount, 11).Value = i.Email;
                    ws.Cell(rowCount, 12).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 13).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 14).Value = i.AccessibilityRequirements;
                    // Convert.ToString turns the value into text before it is written, so the cell
                    // holds text rather than a typed value.
                    ws.Cell(rowCount, 15).Value = Convert.ToString(i.FirstCYTERELConference);
                    // Distribute is written under CAN_SOLICIT, so column P is the solicit flag
                    // even though the property name differs.
                    ws.Cell(rowCount, 16).Value = i.Distribute;
                }
                // The workbook is built entirely in memory, so nothing is written to disk and the
                // whole file's size is held in memory for the request.
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    // ToArray copies the bytes into a new array, so the returned file does not
                    // depend on the stream or workbook, which both using blocks dispose as the
                    // method returns.
                    var content = stream.ToArray();

                    // The Open XML spreadsheet MIME type and the .xlsx name make the browser treat
                    // the response as an Excel download rather than a page.
                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "FunNightRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// Writes BootcampRegistrations.xlsx with 18 columns: the FunNight layout plus ORGANIZATION
        /// and ORGANIZATION_SIZE in G and H, which shifts address and the later columns two places
        /// right.
        /// </summary>
        public IActionResult OnPostBootcampExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Bootcamp");

                // Here the A1:R1 style range matches the 18 headers exactly.
                var header = ws.Range("A1:R1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 3).Value = "FIRST_NAME";
                ws.Cell(rowCount, 4).Value = "LAST_NAME";
                ws.Cell(rowCount, 5).Value = "BADGE";
                ws.Cell(rowCount, 6).Value = "TITLE";
                ws.Cell(rowCount, 7).Value = "ORGANIZATION";
                ws.Cell(rowCount, 8).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 9).Value = "ADDRESS";
                ws.Cell(rowCount, 10).Value = "CITY";
                ws.Cell(rowCount, 11).Value = "PROVINCE";
                ws.Cell(rowCount, 12).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 13).Value = "EMAIL";
                ws.Cell(rowCount, 14).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 15).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 16).Value = "ACCESSIBILITY";
                ws.Cell(rowCount, 17).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 18).Value = "CAN_SOLICIT";

                // As in the other exports, the whole table is loaded at once and written in the
                // order the database returns.
                foreach (Bootcamp i in _context.Bootcamps.ToList())
                {
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 3).Value = i.FirstName;
                    ws.Cell(rowCount, 4).Value = i.LastName;
                    ws.Cell(rowCount, 5).Value = i.BadgeName;
                    ws.Cell(rowCount, 6).Value = i.Title;
                    ws.Cell(rowCount, 7).Value = i.Organization;
                    // NumberOfEmployees is written under ORGANIZATION_SIZE, so column H holds that
                    // property's value.
                    ws.Cell(rowCount, 8).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 9).Value = i.Address;
                    ws.Cell(rowCount, 10).Value = i.City;
                    ws.Cell(rowCount, 11).Value = i.Province;
                    ws.Cell(rowCount, 12).Value = i.PostalCode;
                    ws.Cell(rowCount, 13).Value = i.Email;
                    ws.Cell(rowCount, 14).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 15).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 16).Value = i.AccessibilityRequirements;
                    // Convert.ToString turns the value into text before it is written, as in the
                    // FunNight export.
                    ws.Cell(rowCount, 17).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 18).Value = i.Distribute;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "BootcampRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// Exports the Exhibitors table, but the sheet is named Sponsors and the file
        /// SponsorRegistrations.xlsx, so admins see these records as sponsors.
        /// </summary>
        public IActionResult OnPostExhibitorExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Sponsors");

                // A1:Z1 spans 26 columns, matching the 26 headers written below.
                var header = ws.Range("A1:Z1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                // Column auto-sizing covers columns 1 to 18 only, the same call every export uses,
                // so S through Z keep default widths.
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "IS_MEMBER";
                ws.Cell(rowCount, 3).Value = "CYTEREL_NUMBER";
                // Columns B, D and E are filled through Convert.ToString, so they show as text
                // rather than as typed values.
                ws.Cell(rowCount, 4).Value = "REGISTERED_FULL_CONFERENCE";
                ws.Cell(rowCount, 5).Value = "IS_DELIVERING_EDUCATION_SESSION";
                ws.Cell(rowCount, 6).Value = "WHICH_DAYS";
                ws.Cell(rowCount, 7).Value = "FIRST_NAME";
                ws.Cell(rowCount, 8).Value = "LAST_NAME";
                ws.Cell(rowCount, 9).Value = "BADGE";
                ws.Cell(rowCount, 10).Value = "TITLE";
                ws.Cell(rowCount, 11).Value = "ORGANIZATION";
                ws.Cell(rowCount, 12).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 13).Value = "ADDRESS";
                ws.Cell(rowCount, 14).Value = "CITY";
                ws.Cell(rowCount, 15).Value = "PROVINCE";
                ws.Cell(rowCount, 16).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 17).Value = "CELL_PHONE";
                ws.Cell(rowCount, 18).Value = "EMAIL";
                ws.Cell(rowCount, 19).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 20).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 21).Value = "ACCESSIBILITY_REQUIREMENTS";
                ws.Cell(rowCount, 22).Value = "DIETARY_RESTRICTIONS";
                ws.Cell(rowCount, 23).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 24).Value = "CAN_SOLICIT";
                ws.Cell(rowCount, 25).Value = "READ_WAIVER";
                ws.Cell(rowCount, 26).Value = "CREATED_DATE";

                // Each Exhibitor becomes one row with 26 cells; an empty table gives a header-only
                // file.
                foreach (Exhibitor i in _context.Exhibitors.ToList())
                {
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = Convert.ToString(i.IsMember);
                    ws.Cell(rowCount, 3).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 4).Value = Convert.ToString(i.IsRegistered);
                    ws.Cell(rowCount, 5).Value = Convert.ToString(i.IsDeliveringSession);
                    ws.Cell(rowCount, 6).Value = i.SessionDays;
                    ws.Cell(rowCount, 7).Value = i.FirstName;
                    ws.Cell(rowCount, 8).Value = i.LastName;
                    ws.Cell(rowCount, 9).Value = i.BadgeName;
                    ws.Cell(rowCount, 10).Value = i.Title;
                    ws.Cell(rowCount, 11).Value = i.Organization;
                    ws.Cell(rowCount, 12).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 13).Value = i.Address;
                    ws.Cell(rowCount, 14).Value = i.City;
                    ws.Cell(rowCount, 15).Value = i.Province;
                    ws.Cell(rowCount, 16).Value = i.PostalCode;
                    // Phone fills the CELL_PHONE column; this layout has no separate office phone
                    // column.
                    ws.Cell(rowCount, 17).Value = i.Phone;
                    ws.Cell(rowCount, 18).Value = i.Email;
                    ws.Cell(rowCount, 19).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 20).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 21).Value = i.AccessibilityRequirements;
                    ws.Cell(rowCount, 22).Value = i.DietaryRestrictions;
                    ws.Cell(rowCount, 23).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 24).Value = i.Distribute;
                    ws.Cell(rowCount, 25).Value = i.ReadWaiver;
                    // CreatedDate goes in as its own value rather than text, so ClosedXML stores
                    // it with its native cell type.
                    ws.Cell(rowCount, 26).Value = i.CreatedDate;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "SponsorRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// Speaker export with 26 columns (membership, registration, both phones, dietary needs,
        /// waiver, creation date); it writes the same download name as OnPostSpeakerExcel, so the
        /// two files differ only in their columns.
        /// </summary>
        public IActionResult OnPostSpeakersExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Speakers");

                var header = ws.Range("A1:Z1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "IS_MEMBER";
                ws.Cell(rowCount, 3).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 4).Value = "REGISTERED_FULL_CONFERENCE";
                ws.Cell(rowCount, 5).Value = "FIRST_NAME";
                ws.Cell(rowCount, 6).Value = "LAST_NAME";
                ws.Cell(rowCount, 7).Value = "BADGE";
                ws.Cell(rowCount, 8).Value = "TITLE";
                ws.Cell(rowCount, 9).Value = "SPEAKING_DATE";
                ws.Cell(rowCount, 10).Value = "ORGANIZATION";
                ws.Cell(rowCount, 11).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 12).Value = "ADDRESS";
                ws.Cell(rowCount, 13).Value = "CITY";
                ws.Cell(rowCount, 14).Value = "PROVINCE";
                ws.Cell(rowCount, 15).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 16).Value = "PHONE";
                ws.Cell(rowCount, 17).Value = "CELL_PHONE";
                ws.Cell(rowCount, 18).Value = "EMAIL";
                ws.Cell(rowCount, 19).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 20).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 21).Value = "ACCESSIBILITY_REQUIREMENTS";
                ws.Cell(rowCount, 22).Value = "DIETARY_RESTRICTIONS";
                ws.Cell(rowCount, 23).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 24).Value = "CAN_SOLICIT";
                ws.Cell(rowCount, 25).Value = "READ_WAIVER";
                ws.Cell(rowCount, 26).Value = "CREATED_DATE";

                foreach (Speaker i in _context.Speakers.ToList())
                {
                    // Rebuilt for each speaker so values from one row never carry into the next.
                    string speakingDates = "";
                    // The loop walks SpeakingDate one character at a time, so each character
                    // becomes its own entry; if SpeakingDate is null the foreach throws
                    // NullReferenceException and the export fails.
                    foreach (char o in i.SpeakingDate) 
                    {
                        // Every character is followed by a comma and space, including the last;
                        // for a SpeakingDate of "12" the steps give "1, " then "1, 2, ", and an
                        // empty value gives an empty cell.
                        speakingDates = speakingDates + o + ", ";
                    }
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = Convert.ToString(i.IsMember);
                    ws.Cell(rowCount, 3).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 4).Value = Convert.ToString(i.IsRegistered);
                    ws.Cell(rowCount, 5).Value = i.FirstName;
                    ws.Cell(rowCount, 6).Value = i.LastName;
                    ws.Cell(rowCount, 7).Value = i.BadgeName;
                    ws.Cell(rowCount, 8).Value = i.Title;
                    // speakingDates is the comma-joined text built above, placed under SPEAKING_DATE
                    // in column 9.
                    ws.Cell(rowCount, 9).Value = speakingDates;
                    ws.Cell(rowCount, 10).Value = i.Organization;
                    ws.Cell(rowCount, 11).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 12).Value = i.Address;
                    ws.Cell(rowCount, 13).Value = i.City;
                    ws.Cell(rowCount, 14).Value = i.Province;
                    ws.Cell(rowCount, 15).Value = i.PostalCode;
                    ws.Cell(rowCount, 16).Value = i.Phone;
                    // Unlike the Exhibitor layout, Phone and CellPhone fill separate columns, P
                    // and Q.
                    ws.Cell(rowCount, 17).Value = i.CellPhone;
                    ws.Cell(rowCount, 18).Value = i.Email;
                    ws.Cell(rowCount, 19).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 20).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 21).Value = i.AccessibilityRequirements;
                    // DietaryRequirements is written under the DIETARY_RESTRICTIONS header, so
                    // column V holds that property's value.
                    ws.Cell(rowCount, 22).Value = i.DietaryRequirements;
                    ws.Cell(rowCount, 23).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 24).Value = i.Distribute;
                    ws.Cell(rowCount, 25).Value = i.ReadWaiver;
                    ws.Cell(rowCount, 26).Value = i.CreatedDate;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "SpeakerRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// Writes VendorRegistrations.xlsx with the same 18 headers and column order as the
        /// Bootcamp and Expo exports, changing only the table and the names.
        /// </summary>
        public IActionResult OnPostVendorExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Vendors");

                var header = ws.Range("A1:R1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 3).Value = "FIRST_NAME";
                ws.Cell(rowCount, 4).Value = "LAST_NAME";
                ws.Cell(rowCount, 5).Value = "BADGE";
                ws.Cell(rowCount, 6).Value = "TITLE";
                ws.Cell(rowCount, 7).Value = "ORGANIZATION";
                ws.Cell(rowCount, 8).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 9).Value = "ADDRESS";
                ws.Cell(rowCount, 10).Value = "CITY";
                ws.Cell(rowCount, 11).Value = "PROVINCE";
                ws.Cell(rowCount, 12).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 13).Value = "EMAIL";
                ws.Cell(rowCount, 14).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 15).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 16).Value = "ACCESSIBILITY";
                ws.Cell(rowCount, 17).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 18).Value = "CAN_SOLICIT";

                // Every vendor becomes one row in the order the database returns, starting at row
                // 2.
                foreach (Vendor i in _context.Vendors.ToList())
                {
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 3).Value = i.FirstName;
                    ws.Cell(rowCount, 4).Value = i.LastName;
                    ws.Cell(rowCount, 5).Value = i.BadgeName;
                    ws.Cell(rowCount, 6).Value = i.Title;
                    ws.Cell(rowCount, 7).Value = i.Organization;
                    ws.Cell(rowCount, 8).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 9).Value = i.Address;
                    ws.Cell(rowCount, 10).Value = i.City;
                    ws.Cell(rowCount, 11).Value = i.Province;
                    ws.Cell(rowCount, 12).Value = i.PostalCode;
                    ws.Cell(rowCount, 13).Value = i.Email;
                    ws.Cell(rowCount, 14).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 15).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 16).Value = i.AccessibilityRequirements;
                    // Convert.ToString turns the value into text before it is written, so column Q
                    // holds text rather than a typed value.
                    ws.Cell(rowCount, 17).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 18).Value = i.Distribute;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "VendorRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// Writes ExpoRegistrations.xlsx with the same 18 columns in the same order as the Bootcamp
        /// and Vendor exports.
        /// </summary>
        public IActionResult OnPostExpoExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Expo");

                var header = ws.Range("A1:R1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 3).Value = "FIRST_NAME";
                ws.Cell(rowCount, 4).Value = "LAST_NAME";
                ws.Cell(rowCount, 5).Value = "BADGE";
                ws.Cell(rowCount, 6).Value = "TITLE";
                ws.Cell(rowCount, 7).Value = "ORGANIZATION";
                ws.Cell(rowCount, 8).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 9).Value = "ADDRESS";
                ws.Cell(rowCount, 10).Value = "CITY";
                ws.Cell(rowCount, 11).Value = "PROVINCE";
                ws.Cell(rowCount, 12).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 13).Value = "EMAIL";
                ws.Cell(rowCount, 14).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 15).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 16).Value = "ACCESSIBILITY";
                ws.Cell(rowCount, 17).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 18).Value = "CAN_SOLICIT";

                // The Expos table is loaded in full, then written one record per row starting at
                // row 2.
                foreach (Expo i in _context.Expos.ToList())
                {
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 3).Value = i.FirstName;
                    ws.Cell(rowCount, 4).Value = i.LastName;
                    ws.Cell(rowCount, 5).Value = i.BadgeName;
                    ws.Cell(rowCount, 6).Value = i.Title;
                    ws.Cell(rowCount, 7).Value = i.Organization;
                    ws.Cell(rowCount, 8).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 9).Value = i.Address;
                    ws.Cell(rowCount, 10).Value = i.City;
                    ws.Cell(rowCount, 11).Value = i.Province;
                    ws.Cell(rowCount, 12).Value = i.PostalCode;
                    ws.Cell(rowCount, 13).Value = i.Email;
                    ws.Cell(rowCount, 14).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 15).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 16).Value = i.AccessibilityRequirements;
                    ws.Cell(rowCount, 17).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 18).Value = i.Distribute;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "ExpoRegistrations.xlsx");
                }
            }
        }

        /// <summary>
        /// A shorter 19-column Speaker export that puts SPEAKING_DATE in column F, right after
        /// BADGE, and leaves out membership, phone, dietary, waiver and creation date columns.
        /// </summary>
        public IActionResult OnPostSpeakerExcel()
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Speakers");

                // A1:S1 spans 19 columns, matching the 19 headers in this layout.
                var header = ws.Range("A1:S1");
                header.Style.Font.Bold = true;
                header.Style.Fill.BackgroundColor = XLColor.Aqua;
                ws.Rows(1, 2).Style.Alignment.WrapText = true;
                ws.Rows(1, 2).AdjustToContents();
                // As elsewhere, auto-sizing stops at column 18, so column S keeps its default
                // width.
                ws.Columns(1, 18).AdjustToContents();

                int rowCount = 1;
                ws.Cell(rowCount, 1).Value = "ROWID";
                ws.Cell(rowCount, 2).Value = "CYTEREL_NUMBER";
                ws.Cell(rowCount, 3).Value = "FIRST_NAME";
                ws.Cell(rowCount, 4).Value = "LAST_NAME";
                ws.Cell(rowCount, 5).Value = "BADGE";
                ws.Cell(rowCount, 6).Value = "SPEAKING_DATE";
                ws.Cell(rowCount, 7).Value = "TITLE";
                ws.Cell(rowCount, 8).Value = "ORGANIZATION";
                ws.Cell(rowCount, 9).Value = "ORGANIZATION_SIZE";
                ws.Cell(rowCount, 10).Value = "ADDRESS";
                ws.Cell(rowCount, 11).Value = "CITY";
                ws.Cell(rowCount, 12).Value = "PROVINCE";
                ws.Cell(rowCount, 13).Value = "POSTAL_CODE";
                ws.Cell(rowCount, 14).Value = "EMAIL";
                ws.Cell(rowCount, 15).Value = "EMERG_CONTACT_NAME";
                ws.Cell(rowCount, 16).Value = "EMERG_CONTACT_PHONE";
                ws.Cell(rowCount, 17).Value = "ACCESSIBILITY";
                ws.Cell(rowCount, 18).Value = "FIRST_CYTEREL_CONFERENCE";
                ws.Cell(rowCount, 19).Value = "CAN_SOLICIT";

                foreach (Speaker i in _context.Speakers.ToList())
                {
                    string speakingDates = "";
                    // The same per-character joining as the 26-column speaker export: each
                    // character of SpeakingDate is followed by ", ", and a null value throws here.
                    foreach (char o in i.SpeakingDate)
                    {
                        speakingDates = speakingDates + o + ", ";
                    }
                    rowCount++;
                    ws.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    ws.Cell(rowCount, 1).Value = i.Id;
                    ws.Cell(rowCount, 2).Value = i.CyterelNumber;
                    ws.Cell(rowCount, 3).Value = i.FirstName;
                    ws.Cell(rowCount, 4).Value = i.LastName;
                    ws.Cell(rowCount, 5).Value = i.BadgeName;
                    ws.Cell(rowCount, 6).Value = speakingDates;
                    ws.Cell(rowCount, 7).Value = i.Title;
                    ws.Cell(rowCount, 8).Value = i.Organization;
                    ws.Cell(rowCount, 9).Value = i.NumberOfEmployees;
                    ws.Cell(rowCount, 10).Value = i.Address;
                    ws.Cell(rowCount, 11).Value = i.City;
                    ws.Cell(rowCount, 12).Value = i.Province;
                    ws.Cell(rowCount, 13).Value = i.PostalCode;
                    ws.Cell(rowCount, 14).Value = i.Email;
                    ws.Cell(rowCount, 15).Value = i.EmergencyContactName;
                    ws.Cell(rowCount, 16).Value = i.EmergencyContactPhoneNumber;
                    ws.Cell(rowCount, 17).Value = i.AccessibilityRequirements;
                    ws.Cell(rowCount, 18).Value = Convert.ToString(i.FirstCYTERELConference);
                    ws.Cell(rowCount, 19).Value = i.Distribute;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    var content = stream.ToArray();

                    // The download name matches OnPostSpeakersExcel, so a user can tell the two
                    // files apart only by their column sets.
                    return File(
                        content,
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        "SpeakerRegistrations.xlsx");
                }
            }
        }
    }
}
