/*
 * Drives the admin pages (the report bucket, Import and Search) through Browser sessions against
 * the shared site fixture. Each test seeds rows with site.Insert or site.Sql, works the page, and
 * then checks one of these: grids scraped from the HTML, the exported workbook, the upload labels
 * or the stored rows. Workbook builds the spreadsheets that Upload posts as multipart forms. All
 * tests of the "site" collection share one database, so they keep their data apart with their own
 * names, years and reference prefixes, and some first clear the assign flags of every user.
 */
using System.Net;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class AdminTests(Site site)
{
    /// <summary>
    /// These are the column titles of an import sheet, in the order in which Row fills its 19
    /// values.
    /// </summary>
    static readonly string[] Header = ["Lead ID", "Country", "Mobile", "Enquiry Type", "First Name", "Last Name", "Dealer",
        "Showroom", "Location", "Email", "Dealer Code", "Brand", "Line", "Create Date", "Entry Form", "Lead Source",
        "Campaign Source", "Campaign Name", "Campaign Medium"];

    /// <summary>
    /// Inserts one lead and returns the int that site.Insert gives back, which the tests compare
    /// with srno. The lead has mobile 0099, status 5 and agent 0 unless told otherwise, and a load
    /// date of now unless one is given as text. Its reference is "L-" plus the name, so
    /// Lead("t_data", "Bk1") gets L-Bk1.
    /// </summary>
    int Lead(string table, string name, string country = "Kuwait", int status = 5, string loaded = null, int agent = 0) =>
        site.Insert(table, "FirstName,LastName,Mobile,Country,callstatus,userid,dataloaddate,lastdatechecked,EMSreferencenumber",
            name, "Test", "0099", country, status, agent, loaded ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "L-" + name);

    /// <summary>The rows of the grid with the given ID, each as its cells' texts.</summary>
    static List<string[]> Grid(Browser b, string id)
    {
        // Takes the first table whose id ends in an underscore plus the given ID. Each row keeps
        // its td texts, with inner tags removed and entities decoded, so "<td><a>12</a></td>"
        // gives "12". Rows with no td cells, such as a header row of th cells, drop out.
        var table = Regex.Match(b.Html, "<table[^>]*id=\"\\w*_" + id + "\".*?</table>", RegexOptions.Singleline).Value;
        return Regex.Matches(table, "<tr.*?</tr>", RegexOptions.Singleline).Select(r =>
            Regex.Matches(r.Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)
                .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", "")).Trim()).ToArray())
            .Where(r => r.Length > 0).ToList();
    }

    // ReportBucket

    [Fact]
    public void ReportBucketShowsThisMonthsWorkloadPerAgent()
    {
        // One agent gets these leads: two not-called (5) leads and one status-1 lead loaded this
        // month, a status-5 lead loaded a month ago, a follow-up and a lost lead. The month-old
        // lead must not raise the count of 2 in the first grid.
        int agent = site.Agent("bucketeer");
        Lead("t_data", "Bk1", agent: agent);
        Lead("t_data", "Bk2", agent: agent);
        Lead("t_data", "Bk3", status: 1, agent: agent);
        Lead("t_data", "Bk4", loaded: DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd HH:mm:ss"), agent: agent);
        Lead("t_followup", "Bk5", status: 30, agent: agent);
        Lead("t_lostleads", "Bk6", status: 49, agent: agent);

        // Logging in as admin redirects to the report bucket with U=1, and Follow loads that page.
        var b = new Browser(site).Login("admin", "admin123");
        Assert.StartsWith("/ReportBucket.aspx?U=1", b.Location);
        b.Follow();
        Assert.Contains(new[] { "bucketeer Agent", "2", "1", "0" }, Grid(b, "gvbucket"));
        Assert.Contains(new[] { "bucketeer Agent", "0", "0", "1" }, Grid(b, "gvBucketFloowup"));
        Assert.Contains(new[] { "bucketeer Agent", "1", "0", "0" }, Grid(b, "gvLostlead"));
        // Button1 on the report bucket sends the admin to the Import page.
        Assert.Equal("/Import.aspx", b.Post("Button1").Location);
    }

    [Theory]
    [InlineData("btncall", "t_data", 2011)]
    [InlineData("btnDailyLoaddate", "t_data", 2012)]
    [InlineData("btnComFollowup", "t_followup", 2013)]
    [InlineData("btnLostLeads", "t_lostleads", 2014)]
    public void ExportHoldsExactlyTheRowsOfTheCountryAndDateRange(string button, string table, int year)
    {
        // Characters 3 to 6 of the button name give each case its own name prefix: btncall gives
        // "call" and btnLostLeads gives "Lost". Each case also has its own year, so the leads of
        // other cases never fall into the range.
        string n = button.Substring(3, 4);
        // The range runs from the 10th to the 20th of the month. The first lead sits on the first
        // day and the last at 18:30 on the last day, so the end day counts whole. The Oman lead is
        // in range but has the wrong country, and the two outside leads fall a minute before the
        // first day and at midnight after the last.
        int first = Lead(table, n + "First", "Kuwait", loaded: year + "-03-10 09:00:00");
        int last = Lead(table, n + "Last", "Kuwait", loaded: year + "-03-20 18:30:00");
        Lead(table, n + "Oman", "Oman", loaded: year + "-03-15 09:00:00");
        Lead(table, n + "Before", "Kuwait", loaded: year + "-03-09 23:59:00");
        Lead(table, n + "After", "Kuwait", loaded: year + "-03-21 00:00:00");

        var b = new Browser(site).Get("ReportBucket.aspx").Post(button,
            ("ddlCountry", "Kuwait"), ("txtrangestart", "03/10/" + year), ("txtrangeend", "03/20/" + year));

        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", b.Response.Content.Headers.ContentType.MediaType);
        using var book = new XLWorkbook(new MemoryStream(b.Response.Content.ReadAsByteArrayAsync().Result));
        var sheet = book.Worksheet(1);
        // Finds the column headed srno in the first row, then reads it from every later used row.
        // Both lists are sorted before the comparison, so row order in the sheet does not matter.
        int srno = sheet.Row(1).CellsUsed().First(c => c.GetString() == "srno").Address.ColumnNumber;
        var rows = sheet.RowsUsed().Skip(1).Select(r => r.Cell(srno).GetString()).ToList();
        Assert.Equal(new[] { first, last }.Select(x => x.ToString()).Order(), rows.Order());
    }

    [Fact]
    public void AssignmentCheckBoxesAreSaved()
    {
        // The off agent starts with toassign 'Y', so its box is expected to be checked. The post
        // then ticks the on agent's box and leaves the off agent's box out of the form, as a
        // browser does with an unticked box.
        int on = site.Agent("assignOn"), off = site.Agent("assignOff");
        site.Sql("update t_user set toassign='Y' where srno=$1", off);
        var b = new Browser(site).Get("ReportBucket.aspx");
        // Finds the checkbox name through the srno span that precedes it; the lazy match stops at
        // the first cbAssign name after that span.
        string Box(int srno) => Regex.Match(b.Html, ">" + srno + "</span>.*?name=\"([^\"]*cbAssign)\"", RegexOptions.Singleline).Groups[1].Value;
        Assert.Matches("name=\"" + Regex.Escape(Box(off)) + "\"[^>]*checked", b.Html);

        var fields = b.Fields();
        fields[Box(on)] = "on";
        fields.Remove(Box(off));
        fields[b.Name("btnAssign")] = "x";
        // The request is built from the edited field set, so the off box is not sent at all.
        b.Send(new HttpRequestMessage(HttpMethod.Post, b.Url) { Content = new FormUrlEncodedContent(fields) });

        // A ticked box stores 'Y', and a box left out is expected to read back as an empty string.
        Assert.Equal("Y", site.Sql("select toassign from t_user where srno=$1", on));
        Assert.Equal("", site.Sql("select toassign from t_user where srno=$1", off));
        Assert.Contains("ReportBucket.aspx", b.Location);
    }

    // Import

    static string[] Row(string id, string country, string mobile, string name, DateTime created) =>
        [id, country, mobile, "Test Drive", name, "Imported", "Dealer X", "Showroom X", "Town", name + "@mail.test", "DX1",
         "Chevrolet", "Tahoe", created.ToString("MM/dd/yyyy"), "English", "Web", "Google", "Spring", "cpc"];

    /// <summary>An .xlsx (or .xls) with report lines on top, the header, the rows and three footer lines.</summary>
    static byte[] Workbook(int reportLines, params string[][] rows) => Workbook(new XSSFWorkbook(), reportLines, rows);

    /// <summary>
    /// Report lines fill column A of the first rows. The header, the data rows and the three
    /// one-cell footer rows follow with no gap, so with reportLines 28 the header lands on the 29th
    /// row.
    /// </summary>
    static byte[] Workbook(IWorkbook book, int reportLines, params string[][] rows)
    {
        var sheet = book.CreateSheet("Sheet1");
        int r = 0;
        for (; r < reportLines; r++) sheet.CreateRow(r).CreateCell(0).SetCellValue("Report line " + (r + 1));
        foreach (var cells in rows.Prepend(Header).Append(["Total"]).Append(["Exported by the CRM"]).Append(["End of report"]))
        {
            var row = sheet.CreateRow(r++);
            for (int c = 0; c < cells.Length; c++) row.CreateCell(c).SetCellValue(cells[c]);
        }
        using var stream = new MemoryStream();
        book.Write(stream);
        return stream.ToArray();
    }

    /// <summary>Posts the Import page's form as multipart with the file in the given FileUpload (none when data is null).</summary>
    static Browser Upload(Browser b, string button, string control, string file, byte[] data)
    {
        // Copies every field of the page as a text part and adds the clicked button with a dummy
        // value. The file part goes under the upload control's name with the given file name. The
        // form's action is HTML-decoded and resolved against the page's URL.
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in b.Fields()) form.Add(new StringContent(value), name);
        form.Add(new StringContent("x"), b.Name(button));
        if (data != null) form.Add(new ByteArrayContent(data), b.Name(control), file);
        string action = WebUtility.HtmlDecode(Regex.Match(b.Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return b.Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(b.Url), action)) { Content = form });
    }

    [Fact]
    public void ImportInsertsNewLeadsAndAssignsAgentsInTurn()
    {
        // Clears the flags on every user, so the two new agents are the only ones marked toassign
        // 'Y'.
        site.Sql("update t_user set toassign='', isassigned=NULL");
        int first = site.Agent("importA"), second = site.Agent("importB");
        site.Sql("update t_user set toassign='Y' where srno in ($1,$2)", first, second);
        var created = new DateTime(2026, 1, 5);
        // IMP-1 appears twice, so the label is expected to count 3 uploaded and 1 duplicate out of
        // 4, and the name Imp1 from the first IMP-1 row is the one kept.
        var file = Workbook(28,
            Row("IMP-1", "Saudi Arabia", "0551234567", "Imp1", created),
            Row("IMP-2", "Kuwait", "+965 9988-7766", "Imp2", created),
            Row("IMP-1", "Saudi Arabia", "966551234567", "Imp1again", created),
            Row("IMP-3", "United Arab Emirates", "971501234567", "Imp3", created));

        var b = Upload(new Browser(site).Get("Import.aspx"), "btnUpload", "FileUploadControl", "Completdata.xlsx", file);

        Assert.Equal(" - 3 rows uploaded. 1 duplicates in the file. Total data is 4", b.Text("lblError"));
        string Stored(string id, string column) => site.Sql("select " + column + " from t_data where EMSreferencenumber=$1", id)?.ToString();
        // The mobiles are expected in normalised form. The Saudi 0551234567 loses its leading zero
        // and gains 00966, and the Kuwaiti number loses '+', spaces and '-' and gains 00. The UAE
        // number 971501234567 is stored as the local 0501234567.
        Assert.Equal("00966551234567", Stored("IMP-1", "Mobile"));
        Assert.Equal("0096599887766", Stored("IMP-2", "Mobile"));
        Assert.Equal("0501234567", Stored("IMP-3", "Mobile"));
        Assert.Equal("Imp1", Stored("IMP-1", "FirstName"));
        Assert.Equal(3L, site.Sql("select count(*) from t_data where EMSreferencenumber like 'IMP-%' and callstatus=5 and Locked='N'"));
        // Agents take the stored rows in turn, and the skipped duplicate takes no turn.
        Assert.Equal(new[] { first, second, first }.Select(a => a.ToString()),
            new[] { "IMP-1", "IMP-2", "IMP-3" }.Select(id => Stored(id, "userid")));
        // Walks up from the test output folder to the folder that holds start.sh, where the upload
        // must have been saved under src/Files with its own name.
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
        Assert.True(File.Exists(Path.Combine(root, "src/Files/Completdata.xlsx")));
    }

    [Fact]
    public void ImportReadsXlsFilesToo()
    {
        site.Sql("update t_user set toassign='Y' where srno=$1", site.Agent("importXls"));
        // HSSFWorkbook writes the older binary .xls format.
        var file = Workbook(new HSSFWorkbook(), 28, Row("XLS-1", "Kuwait", "+965 5511-2233", "Xls1", new DateTime(2026, 2, 1)));

        var b = Upload(new Browser(site).Get("Import.aspx"), "btnUpload", "FileUploadControl", "Complete_old.xls", file);

        Assert.Equal(" - 1 rows uploaded. 0 duplicates in the file. Total data is 1", b.Text("lblError"));
        Assert.Equal("0096555112233|Xls1", site.Sql("select Mobile||'|'||FirstName from t_data where EMSreferencenumber='XLS-1'"));
    }

    [Fact]
    public void ImportWithNoAgentToAssignStoresNothingAndSaysSo()
    {
        // With no user marked toassign, row 1 is refused with an error and nothing is stored.
        site.Sql("update t_user set toassign=''");
        var file = Workbook(28, Row("NOAG-1", "Kuwait", "99887711", "NoAgent", new DateTime(2026, 3, 1)));

        var b = Upload(new Browser(site).Get("Import.aspx"), "btnUpload", "FileUploadControl", "Complete_noagent.xlsx", file);

        Assert.Equal(" -Error on row 1 No agent to assign - 0 rows uploaded. 0 duplicates in the file. Total data is 1", b.Text("lblError"));
        Assert.Equal(0L, site.Sql("select count(*) from t_data where EMSreferencenumber='NOAG-1'"));
    }

    [Fact]
    public void FollowupImportTakesOnlyLeadsOlderThanSevenDays()
    {
        int agent = site.Agent("flwupAgent");
        site.Sql("update t_user set toassign='Y' where srno=$1", agent);
        // The follow-up upload gets 13 report lines. Of a row created eight days ago and one
        // created two days ago, only the older reaches t_followup, with status 28 and the Oman
        // number prefixed with 00968.
        var file = Workbook(13,
            Row("FLW-OLD", "Oman", "99123456", "FlwOld", DateTime.Today.AddDays(-8)),
            Row("FLW-NEW", "Oman", "99123457", "FlwNew", DateTime.Today.AddDays(-2)));

        var b = Upload(new Browser(site).Get("Import.aspx"), "btnfollowupupload", "FileUpload1", "flwup_week.xlsx", file);

        Assert.Equal(" - 1 rows uploaded. 0 duplicates in the file. Total data is 2", b.Text("Label1"));
        Assert.Equal(28L, site.Sql("select callstatus from t_followup where EMSreferencenumber='FLW-OLD' and Mobile='0096899123456'"));
        Assert.Equal(0L, site.Sql("select count(*) from t_followup where EMSreferencenumber='FLW-NEW'"));
    }

    [Theory]
    [InlineData("btnUpload", "FileUploadControl", "Completdata.csv", "lblError", "Please upload file in .xls or .xlsx format.")]
    [InlineData("btnUpload", "FileUploadControl", "leads.xlsx", "lblError", "Wrong file selected")]
    [InlineData("btnUpload", "FileUploadControl", null, "lblError", " -Please upload file in .xls or .xlsx format. For more details please check sample data.")]
    [InlineData("btnfollowupupload", "FileUpload1", "Completdata.xlsx", "Label1", "Wrong file selected")]
    public void ImportRefusesWrongFiles(string button, string control, string file, string label, string message)
    {
        // Workbook(0) holds only the header and footer. A null file name sends no file part at all
        // and gets its own message. leads.xlsx is refused by the main upload, and Completdata.xlsx
        // is refused by the follow-up one.
        var b = Upload(new Browser(site).Get("Import.aspx"), button, control, file, file == null ? null : Workbook(0));
        Assert.Equal(message, b.Text(label));
    }

    // Search

    static string Link(Browser b, string grid, int srno) =>
        Regex.Match(WebUtility.HtmlDecode(b.Html), "__doPostBack\\('([^']*" + grid + "[^']*)',''\\)\"[^>]*>" + srno + "</a>").Groups[1].Value;

    [Fact]
    public void SearchFindsLeadsInTheThreeListsAndOpensThem()
    {
        // All three lists get the same first name, and t_data also gets a lower-case twin. The
        // twin must not show, since the first grid is expected to hold exactly one row.
        int lead = Lead("t_data", "Zebulon"), followup = Lead("t_followup", "Zebulon"), lost = Lead("t_lostleads", "Zebulon");
        Lead("t_data", "zebulon");
        // A name in the address only pre-fills the box: the typed one is searched.
        var b = new Browser(site).Get("Search.aspx?search=Karim");
        Assert.Equal("Karim", b.Value("txtSearch"));
        b.Post("btnSearch", ("txtSearch", "Zebulon"));

        var rows = Grid(b, "GVLISTTOCALL");
        // The first five cells are srno, reference, first name, last name and mobile; the eighth
        // shows status 5 as Not Called.
        Assert.Equal(new[] { lead.ToString(), "L-Zebulon", "Zebulon", "Test", "0099" }, rows.Single().Take(5));
        Assert.Equal("Not Called", rows.Single()[7]);
        Assert.Equal(followup.ToString(), Grid(b, "GridView1").Single()[0]);
        Assert.Equal(lost.ToString(), Grid(b, "GridView2").Single()[0]);

        // Each link posts back and redirects to that list's page for the srno. A fresh search
        // comes before the next click, because the redirect leaves the results page.
        Assert.Equal("/default.aspx?srno=" + lead, b.Post("target:" + Link(b, "GVLISTTOCALL", lead)).Location);
        b = new Browser(site).Get("Search.aspx").Post("btnSearch", ("txtSearch", "Zebulon"));
        Assert.Equal("/FOLLOWUP.aspx?srno=" + followup, b.Post("target:" + Link(b, "GridView1", followup)).Location);
        b = new Browser(site).Get("Search.aspx").Post("btnSearch", ("txtSearch", "Zebulon"));
        Assert.Equal("/Lostleads.aspx?srno=" + lost, b.Post("target:" + Link(b, "GridView2", lost)).Location);
    }

    [Fact]
    public void ChosenStatusListsThatStatusWhateverTheText()
    {
        // The Drive lead has status 22 but not the searched text. Choosing status 22 must still
        // list it, show that status's label in every row and leave the follow-up grid empty.
        int drive = Lead("t_data", "Drive", status: 22);
        Lead("t_data", "Waiting", status: 5);
        var b = new Browser(site).Get("Search.aspx").Post("btnSearch", ("txtSearch", "Waiting"), ("ddlCallstatus", "22"));

        var rows = Grid(b, "GVLISTTOCALL");
        Assert.Contains(rows, r => r[0] == drive.ToString());
        Assert.All(rows, r => Assert.Equal("Qualified - Test Drive", r[7]));
        Assert.Empty(Grid(b, "GridView1"));
    }
}
