/*
 * Imports lead rows from uploaded Excel workbooks into SQL Server. One button handler fills the
 * main table t_data and the other fills t_followup. Each handler saves the upload under /Files,
 * uses Excel automation to delete a fixed number of leading rows, then reads the first listed
 * sheet through the ACE OLE DB provider, so the next row becomes the header. Each row read, apart
 * from the last three, has its mobile number normalised and is checked against stored rows by lead
 * ID and mobile; if it is new, it is inserted and handed to the next agent in a round-robin kept
 * as flags in t_user. Both handlers share the page's single SqlConnection, opening it at the start
 * and closing it at the end, and they report counts and per-row errors through labels while
 * unexpected failures are appended to a log file.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LANRERIA
{
    public partial class Import : System.Web.UI.Page
    {

        /* SQL Connection string */
       
        SqlConnection conn = new SqlConnection
            (System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString());
       
        /* Flat file path name */
        
        private static string LogFileName = System.Configuration.ConfigurationManager.AppSettings["LogFile"];
       
        /// <summary>
        /// Physical path of the error log, built when the page object is constructed by mapping the
        /// LogFile app setting through the current request's server; it needs HttpContext.Current
        /// to be set, and the outer catch blocks of both handlers append to this file.
        /// </summary>
        public string FilePath = System.Web.HttpContext.Current.Server.MapPath(LogFileName);

        /// <summary>
        /// Does nothing, so all work happens in the two button click handlers and nothing is
        /// prepared on page load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        /* Import Data Section Code Starts*/

        /* Button Import Click event starts */
        /* Read data from excel, validate and save to database*/
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Blocks the request thread for three seconds before any import work, so every click
            // on this button takes at least that long, even when no file is posted.
            System.Threading.Thread.Sleep(3000);
        
        /* Empty Error label */
            lblError.Text = "";
        /* Open SQL Connection */
            if (conn != null && conn.State == ConnectionState.Closed)
            {
                // The connection is opened once here and shared by every adapter and command
                // below; SqlDataAdapter.Fill leaves an already open connection open, and
                // ExecuteNonQuery needs it open. It is closed only at the end of the handler, and
                // this Open runs outside the try, so a failure to connect reaches the caller
                // instead of the log file.
                conn.Open();
            }

        /* Empty Dataset String */
            string datasetname = "";

            // Without a posted file, the handler skips to the final else, which appends a format
            // hint, and then closes the connection.
            if (FileUploadControl.HasFile)
            {


                // Any exception not handled per row, such as a failed save, an Excel automation
                // error or an OLE DB read error, lands in the catch below, which shows the message
                // and appends it to the log file.
                try
                                {
                                    /* Save posted excel file on server */

                                    FileUploadControl.ResolveClientUrl(FileUploadControl.PostedFile.FileName);
                                    // Path.GetFileName keeps only the last segment of the
                                    // client-supplied name, so any client folder part is dropped
                                    // before the name is placed under /Files.
                                    String uploadName = Path.GetFileName(FileUploadControl.PostedFile.FileName);
                                    // Maps the site-root /Files folder to a physical path;
                                    // HttpPostedFile.SaveAs writes over an existing file, so a
                                    // later upload with the same name replaces the saved copy.
                                    String fileName = Server.MapPath("/Files/" + uploadName);

                                    String Extension = Path.GetExtension(uploadName);
                                    // The comparison is exact and case-sensitive, so a name ending
                                    // in .XLSX or with no extension is rejected here and nothing
                                    // is saved.
                                    if (Extension != ".xls" && Extension != ".xlsx")
                                    {
                                        lblError.Text = "Please upload file in .xls or .xlsx format.";
                                    }
                                    else if (fileName.Contains("Complet"))
                                    {
                                        // Reached only when the mapped path contains the
                                        // case-sensitive text Complet; other spreadsheet names
                                        // fall to the Wrong file selected branch. Only at this
                                        // point is the upload written to disk.
                                        FileUploadControl.PostedFile.SaveAs(fileName);

                                        /* Activate Excel on Server and open file. Select first sheet and delete the header*/

                                        Microsoft.Office.Interop.Excel.Application objExcel =
                                            new Microsoft.Office.Interop.Excel.Application();
                                        // Declared outside the try so that the finally block can
                                        // tell whether Workbooks.Open succeeded before it closes
                                        // the workbook.
                                        Microsoft.Office.Interop.Excel.Workbook objWBook = null;
                                        // The try/finally closes the workbook and tells Excel to
                                        // quit even if opening or deleting rows fails; the
                                        // exception still travels on to the outer catch.
                                        try
                                        {

                                        // Keeps the automated Excel window hidden on the server.
                                        objExcel.Visible = false;


                                        // Opens the copy just saved, so the row deletions below
                                        // change the very file that OLE DB reads afterwards.
                                        objWBook = objExcel.Workbooks.Open(fileName);


                                        // Works on whichever sheet is active when the workbook is
                                        // opened.
                                        Microsoft.Office.Interop.Excel.Worksheet objSheet = (Microsoft.Office.Interop.Excel.Worksheet)objWBook.ActiveSheet;
                                        // Deletes row 1 twenty-eight times with an upward shift,
                                        // so original rows 1 to 28 are removed and original row 29
                                        // becomes row 1. The HDR=Yes read below treats that row as
                                        // the header holding names such as Lead ID and Mobile, so
                                        // changing the count changes which row supplies the column
                                        // names.
                                        for (int row = 1; row <= 28; row++)
                                        {
                                            ((Microsoft.Office.Interop.Excel.Range)objSheet.Rows[1])
                                                .Delete(Microsoft.Office.Interop.Excel.XlDeleteShiftDirection.xlShiftUp);
                                            // Saves after each single-row deletion, so a failure
                                            // partway through leaves the file with however many
                                            // rows had already been removed.
                                            objWBook.Save();

                                        }
                                        objWBook.Save();
                                        }
                                        finally
                                        {
                                            // objWBook stays null when Workbooks.Open threw, and
                                            // in that case only Excel itself is quit.
                                            if (objWBook != null)
                                            {
                                                // Closes without saving, so only the changes written
                                                // by the Save calls above remain in the file.
                                                objWBook.Close(false);
                                            }
                                            // Quits the Excel application started above so that it
                                            // is not left running after the request.
                                            objExcel.Application.Quit();
                                        }

                                        /* Set A New Dataset Name for Reports */

                                        var dsn = new DataTable();
                                        // Counts the distinct DataSource labels already stored in
                                        // t_data whose dataloaddate falls on today's server date,
                                        // so that this upload's label can be numbered; the query
                                        // runs on the shared open connection.
                                        SqlDataAdapter adapter1 = new SqlDataAdapter(
                                            "Select distinct DataSource from t_data where cast(dataloaddate as date) = cast(getdate() as date) ", conn);
                                        adapter1.Fill(dsn);
                                        // Example: if two labels already exist for today, the
                                        // label becomes set_3_ followed by the current date and
                                        // time as DateTime.ToString formats them under the thread
                                        // culture. With none, it is set_ followed by the time,
                                        // with no number. Every row inserted by this upload
                                        // carries this label in DataSource.
                                        if (dsn.Rows.Count > 0)
                                        {
                                            datasetname = "set_" + (dsn.Rows.Count + 1) + "_" + DateTime.Now;
                                        }
                                        else
                                        {
                                            datasetname = "set_" + DateTime.Now;
                                        }

                                        /* Only accept .xls or .xlsx files */
                                        if (Extension != ".xls" && Extension != ".xlsx")
                                        {
                                            lblError.Text = "Please upload file in .xls or .xlsx format.";
                                        }
                                        else
                                        {
                                            /* Read file data into a datatable */
                                            int TotalRow = 0;
                                            // Duplicate counts rows already present by lead ID and
                                            // mobile, and notUploaded counts rows that failed or
                                            // had no agent; the final summary derives the uploaded
                                            // count from these two and TotalRow.
                                            int Duplicate = 0;
                                            int notUploaded = 0;

                                            // Receives every row of the chosen sheet, with columns
                                            // named from the header row left after the deletions.
                                            DataTable dt_GmsData = new DataTable();

                                            // ACE OLE DB connection to the saved workbook: HDR=Yes
                                            // makes the first row supply the column names, and
                                            // IMEX=1 has the provider read mixed-type columns as
                                            // text.
                                            string ConnectionString =
                                                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source='" +
                                                fileName + "';" +
                                                "Extended Properties= 'Excel 12.0;HDR=Yes;IMEX=1'";

                                            // The using block disposes the OLE DB connection even
                                            // when reading throws; this handler does not delete
                                            // the saved file afterwards.
                                            using (OleDbConnection Connection =
                                                new OleDbConnection(ConnectionString))
                                            {
                                            Connection.Open();


                                            // Lists the tables the provider exposes for the
                                            // workbook, which include its worksheets.
                                            DataTable dt = Connection.GetOleDbSchemaTable(
                                                OleDbSchemaGuid.Tables, null);

                                            // Takes the first table name in that list; a workbook
                                            // with no tables would make Rows[0] throw, and the
                                            // outer catch reports it.
                                            string sheet1 = dt.Rows[0]["TABLE_NAME"].
                                                ToString();

                                            // Square brackets quote the table name, so names
                                            // containing spaces or other special characters can
                                            // still be used in the query.
                                            string selectstr = "Select * from [" + sheet1 + "]";
                                            /* Execute command to get sheet records */
                                            OleDbDataAdapter Command =
                                                new OleDbDataAdapter(selectstr, Connection);

                                            // Fill adds one DataTable column per header cell and
                                            // one row per sheet row below the header.
                                            Command.Fill(dt_GmsData);
                                            Connection.Close();
                                            }

                                            // The loop stops three rows before the end, so the
                                            // last three rows read from the sheet are never
                                            // imported or counted. With 53 rows read, indexes 0 to
                                            // 49 are processed.
                                            int i = 0;
                                            /* Loop through each row and save in SQL [t_data] table */
                                            while (i < dt_GmsData.Rows.Count - 3)
                                            {
                                                // Each row has its own try, so a failing row adds
                                                // its message to lblError, counts as notUploaded,
                                                // and the loop goes on with the next row.
                                                try
                                                {
                                                    // TotalRow is the 1-based position of the row being
                                                    // processed and is the number shown in per-row error
                                                    // messages.
                                                    TotalRow += 1;

                                                    // Columns are looked up by header text, so a sheet
                                                    // lacking any of these names makes every row fail
                                                    // with a missing column error caught below.
                                                    string lead_id = dt_GmsData.Rows[i]["Lead ID"].ToString();
                                                    string Country = dt_GmsData.Rows[i]["Country"].ToString().Replace("'", "").Trim();
                                                    // Cleans the mobile text: removes apostrophes,
                                                    // replaces each Arabic-Indic digit with the matching
                                                    // ASCII digit, and drops spaces and hyphens. Other
                                                    // characters, such as a plus sign or parentheses,
                                                    // are kept. Example: 050-123 4567 becomes
                                                    // 0501234567.
                                                    string Mobile = dt_GmsData.Rows[i]["Mobile"].ToString().Replace("'", "").Replace("٠", "0").Replace("١", "1").Replace("٢", "2").Replace("٣", "3").Replace("٤", "4").Replace("٥", "5").Replace("٦", "6").Replace("٧", "7").Replace("٨", "8").Replace("٩", "9").Replace(" ", "").Replace("-", "").Trim();

                                                    /* Standardize Country Code on mobile number */
                                                    if (Country == "Saudi Arabia")
                                                    {
                                                        // Country is compared exactly after trimming, so
                                                        // only these exact spellings match, and any other
                                                        // country keeps the cleaned number unchanged. For
                                                        // Saudi Arabia, the last nine characters are kept
                                                        // and 00966 is put in front: 0501234567 becomes
                                                        // 00966501234567, while a shorter value is prefixed
                                                        // whole, so 1234 becomes 009661234.
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "00966" + Mobile.Substring(Mobile.Length - 9, 9);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00966" + Mobile;
                                                        }
                                                    }
                                                    // Kuwait, Oman, Lebanon and Bahrain follow the same
                                                    // rule with eight trailing characters and their own
                                                    // prefix. For example, 96512345678 under Kuwait
                                                    // keeps 12345678 and becomes 0096512345678.
                                                    if (Country == "Kuwait")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00965" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00965" + Mobile;
                                                        }
                                                    }
                                                    // Example: an Oman value of 96891234567 keeps
                                                    // 91234567 and becomes 0096891234567; a
                                                    // seven-character value is prefixed whole.
                                                    if (Country == "Oman")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00968" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00968" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Lebanon")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00961" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00961" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Bahrain")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00973" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00973" + Mobile;
                                                        }
                                                    }
                                                    // This branch keeps the last nine characters but
                                                    // prefixes only a single 0, giving a local-style
                                                    // number instead of an international one:
                                                    // 971501234567 becomes 0501234567. A shorter value
                                                    // simply gains a leading 0.
                                                    if (Country == "United Arab Emirates")
                                                    {
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "0" + Mobile.Substring(Mobile.Length - 9, 9);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "0" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Qatar")
                                                    {
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "00974" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00974" + Mobile;
                                                        }
                                                    }


                                                    // Duplicate test against rows already in t_data. The
                                                    // values go in as parameters to LIKE, so this is in
                                                    // effect an equality test unless they contain % or
                                                    // _. Because each new row is inserted before the
                                                    // next one is checked, a lead ID and mobile pair
                                                    // repeated later in the same file also counts as a
                                                    // duplicate.
                                                    string SQlquery = @"Select * from t_data where " + @" EMSreferencenumber like " +
                                                                                                     " @lead_id " + @"and mobile like " +
                                                                                                     "@mobile";

                                                    SqlDataAdapter adapter = new SqlDataAdapter(SQlquery, conn);
                                                    adapter.SelectCommand.Parameters.AddWithValue("@lead_id", lead_id);
                                                    adapter.SelectCommand.Parameters.AddWithValue("@mobile", Mobile);
                                                    var dtDuplicate = new DataTable();
                                                    adapter.Fill(dtDuplicate);
                                                    // Any match means the sheet row is skipped and
                                                    // counted as a duplicate, and the agent rotation
                                                    // does not move.
                                                    if (dtDuplicate.Rows.Count > 0)
                                                    {
                                                        Duplicate++;
                                                    }
                                                    else
                                                    {
                                                        // Title, LeadSource, Telephone and User_Comments are
                                                        // always stored as empty strings; the other fields
                                                        // come from the sheet with apostrophes removed and
                                                        // outer spaces trimmed.
                                                        string Title = "";
                                                        string Enquiry_Type = dt_GmsData.Rows[i]["Enquiry Type"].ToString().Replace("'", "").Trim();
                                                        string LeadSource = "";
                                                        string FirstName = dt_GmsData.Rows[i]["First Name"].ToString().Replace("'", "").Trim();
                                                        string LastName = dt_GmsData.Rows[i]["Last Name"].ToString().Replace("'", "").Trim();
                                                        string Dealer = dt_GmsData.Rows[i]["Dealer"].ToString().Replace("'", "").Trim();
                                                        // Showroom feeds both Address here and Shrm_SvCtr
                                                        // below, and Location feeds City.
                                                        string Address = dt_GmsData.Rows[i]["Showroom"].ToString().Replace("'", "").Trim();
                                                        string City = dt_GmsData.Rows[i]["Location"].ToString().Replace("'", "").Trim();
                                                        string Telephone = "";
                                                        string Email = dt_GmsData.Rows[i]["Email"].ToString().Replace("'", "").Trim();
                                                        string DealerCode = dt_GmsData.Rows[i]["Dealer Code"].ToString().Replace("'", "").Trim();
                                                        string Brand = dt_GmsData.Rows[i]["Brand"].ToString().Replace("'", "").Trim();
                                                        string Line = dt_GmsData.Rows[i]["Line"].ToString().Replace("'", "").Trim();
                                                        // Create Date feeds both EnquiryDate and Entry_Date;
                                                        // only EnquiryDate is parsed and stored through a
                                                        // DateTime.
                                                        string EnquiryDate = dt_GmsData.Rows[i]["Create Date"].ToString().Replace("'", "").Trim();
                                                        string Language = dt_GmsData.Rows[i]["Entry Form"].ToString().Replace("'", "").Trim();
                                                        string Shrm_SvCtr = dt_GmsData.Rows[i]["Showroom"].ToString().Replace("'", "").Trim();
                                                        string SourceSite = dt_GmsData.Rows[i]["Lead Source"].ToString().Replace("'", "").Trim();
                                                        string CampaignSource = dt_GmsData.Rows[i]["Campaign Source"].ToString().Replace("'", "").Trim();
                                                        string CampaignName = dt_GmsData.Rows[i]["Campaign Name"].ToString().Replace("'", "").Trim();
                                                        string CampaignMedium = dt_GmsData.Rows[i]["Campaign Medium"].ToString().Replace("'", "").Trim();
                                                        string Entry_Date = dt_GmsData.Rows[i]["Create Date"].ToString().Replace("'", "").Trim();
                                                        // Convert.ToDateTime parses with the current culture
                                                        // and throws on empty or unreadable text. That throw
                                                        // happens before any agent is selected, so a bad
                                                        // date fails the row without moving the rotation.
                                                        DateTime dtm = Convert.ToDateTime(EnquiryDate);
                                                        string User_Comments = "";

                                                        // Round-robin over agents with toassign='Y', where a
                                                        // NULL isassigned marks an agent who has not yet
                                                        // received a lead in the current cycle. When no such
                                                        // agent is left, the update below clears the flag
                                                        // for every eligible agent and a new cycle begins.
                                                        string sqlu = "Select * from t_user where toassign='Y' and isassigned is NULL";
                                                        SqlDataAdapter adapter2 = new SqlDataAdapter(sqlu, conn);
                                                        var dt2 = new DataTable();
                                                        adapter2.Fill(dt2);
                                                        if (dt2.Rows.Count == 0)
                                                        {
                                                            string sqlu5 = "Update t_user set isassigned = NULL where toassign='Y'";
                                                            SqlCommand cmd5 = new SqlCommand(sqlu5, conn);
                                                            cmd5.ExecuteNonQuery();
                                                        }


                                                        // Picks the lowest srno among agents still free in
                                                        // this cycle. Example with eligible agents 1, 2 and
                                                        // 3: successive new rows go to 1, 2 and 3; the next
                                                        // row finds none free, triggers the reset and goes
                                                        // to 1 again. The flags live in t_user, so the cycle
                                                        // carries over between uploads.
                                                        string sqlu1 = "Select top 1 srno,UserName from t_user where toassign='Y'" +
                                                                       @" and isassigned is NULL ORDER BY SRNO";
                                                        SqlDataAdapter adapter3 = new SqlDataAdapter(sqlu1, conn);
                                                        var dt1 = new DataTable();
                                                        adapter3.Fill(dt1);
                                                        // Empty only when no agent has toassign='Y' at all,
                                                        // because the reset above frees every eligible
                                                        // agent; the row is then reported and counted as not
                                                        // uploaded.
                                                        if (dt1.Rows.Count == 0)
                                                        {
                                                            lblError.Text += " -Error on row " + TotalRow + " No agent to assign";
                                                            notUploaded += 1;
                                                        }
                                                        else
                                                        {
                                                            // srno is stored as the row's userid and is also the
                                                            // key used to mark that agent afterwards.
                                                            string userno = dt1.Rows[0]["srno"].ToString();

                                                            // callstatus is fixed to '5' and Locked to 'N' for
                                                            // every new row, and DataSource receives this
                                                            // upload's set label.
                                                            string sql =
                                                                "insert into t_data ([Enquiry_Type],[LeadSource],[EMSreferencenumber]," +
                                                                "[Title],[FirstName],[LastName],[Address]," +
                                                                "[City],[Mobile],[Telephone],[Email],[Country]," +
                                                                "[Dealer],[DealerCode],[Brand],[Line],[EnquiryDate]," +
                                                                "[Language],[Shrm_SvCtr],[SourceSite],[CampaignSource]," +
                                                                "[CampaignName],[CampaignMedium],[User_Comments],[Entry_Date]," +
                                                                "[callstatus],[userid],[Locked],[DataSource]) " +
                                                                "values (@Enquiry_Type,@LeadSource,@EMSreferencenumber," +
                                                                "@Title,@FirstName,@LastName,@Address," +
                                                                "@City,@Mobile,@Telephone,@Email,@Country," +
                                                                "@Dealer,@DealerCode,@Brand,@Line,@EnquiryDate," +
                                                                "@Language,@Shrm_SvCtr,@SourceSite,@CampaignSource," +
                                                                "@CampaignName,@CampaignMedium,@User_Comments,@Entry_Date," +
                                                                "'5',@userid,'N',@DataSource)";
                                                            SqlCommand cmd = new SqlCommand(sql, conn);
                                                            cmd.Parameters.AddWithValue("@Enquiry_Type", Enquiry_Type);
                                                            cmd.Parameters.AddWithValue("@LeadSource", LeadSource);
                                                            cmd.Parameters.AddWithValue("@EMSreferencenumber", lead_id);
                                                            cmd.Parameters.AddWithValue("@Title", Title);
                                                            cmd.Parameters.AddWithValue("@FirstName", FirstName);
                                                            cmd.Parameters.AddWithValue("@LastName", LastName);
                                                            cmd.Parameters.AddWithValue("@Address", Address);
                                                            cmd.Parameters.AddWithValue("@City", City);
                                                            cmd.Parameters.AddWithValue("@Mobile", Mobile);
                                                            cmd.Parameters.AddWithValue("@Telephone", Telephone);
                                                            cmd.Parameters.AddWithValue("@Email", Email);
                                                            cmd.Parameters.AddWithValue("@Country", Country);
                                                            cmd.Parameters.AddWithValue("@Dealer", Dealer);
                                                            cmd.Parameters.AddWithValue("@DealerCode", DealerCode);
                                                            cmd.Parameters.AddWithValue("@Brand", Brand);
                                                            cmd.Parameters.AddWithValue("@Line", Line);
                                                            // EnquiryDate is sent as the parsed DateTime turned
                                                            // back into text under the current culture, while
                                                            // Entry_Date is the raw sheet text.
                                                            cmd.Parameters.AddWithValue("@EnquiryDate", dtm.ToString());
                                                            cmd.Parameters.AddWithValue("@Language", Language);
                                                            cmd.Parameters.AddWithValue("@Shrm_SvCtr", Shrm_SvCtr);
                                                            cmd.Parameters.AddWithValue("@SourceSite", SourceSite);
                                                            cmd.Parameters.AddWithValue("@CampaignSource", CampaignSource);
                                                            cmd.Parameters.AddWithValue("@CampaignName", CampaignName);
                                                            cmd.Parameters.AddWithValue("@CampaignMedium", CampaignMedium);
                                                            cmd.Parameters.AddWithValue("@User_Comments", User_Comments);
                                                            cmd.Parameters.AddWithValue("@Entry_Date", Entry_Date);
                                                            cmd.Parameters.AddWithValue("@userid", userno);
                                                            cmd.Parameters.AddWithValue("@DataSource", datasetname);
                                                            // Inserts the row at once and outside any
                                                            // transaction, so rows already inserted stay saved
                                                            // if a later row or the rest of the import fails.
                                                            cmd.ExecuteNonQuery();

                                                            // Marks the chosen agent as served in this cycle so
                                                            // that the next new row goes to the next srno.
                                                            string sqlu31 = "Update t_user set isassigned ='Y' where srno = @srno";
                                                            SqlCommand cmd1 = new SqlCommand(sqlu31, conn);
                                                            cmd1.Parameters.AddWithValue("@srno", userno);
                                                            cmd1.ExecuteNonQuery();
                                                        }
                                                    }
                                                }
                                                catch (Exception exception)
                                                {
                                                    // Appends the row number and exception message to
                                                    // lblError; messages from many failing rows
                                                    // accumulate in the same label.
                                                    lblError.Text += " -Error on row " + TotalRow + " " + exception.Message;
                                                    notUploaded += 1;
                                                }

                                                i += 1;
                                            }



                                            // After the loop, TotalRow equals Rows.Count - 3
                                            // whenever at least three rows were read, so the first
                                            // message is shown. With fewer than three rows, the
                                            // loop never runs, TotalRow stays 0, the counts differ
                                            // and the mismatch message appears. Example: 13 rows
                                            // read, 10 processed, 2 duplicates and 1 failure give
                                            // 7 rows uploaded.
                                            if (TotalRow == dt_GmsData.Rows.Count - 3)
                                            {
                                                lblError.Text += " - " + (TotalRow - Duplicate - notUploaded) +
                                                                 " rows uploaded. " +
                                                                 Duplicate + " duplicates in the file. Total data is " + TotalRow;
                                            }
                                            else
                                            {
                                                lblError.Text += " -Error Data count with dataloaded not matching, Only " +
                                                                 (TotalRow - Duplicate - notUploaded) + " rows uploaded.";


                                            }



                                        }

                                    }
                                    else
                                    {
                                        // Reached for an .xls or .xlsx name whose mapped path
                                        // lacks Complet; the file is not saved.
                                        lblError.Text = "Wrong file selected";
                                    }
                                }

                                catch(Exception ex)
                                {
                                    // Appends the exception message to lblError, then writes the
                                    // message, stack trace and local time to the log file,
                                    // followed by a separator.
                                    lblError.Text += ex.Message;
                                    // With append set to true, StreamWriter creates the file if it
                                    // is missing and otherwise adds to its end.
                                    using (StreamWriter sw = new StreamWriter(FilePath, true))
                                    {
                                        sw.WriteLine("Message : LANRERIA_IMPORT" + ex.Message + Environment.NewLine +
                                            "StackTrace :" + ex.StackTrace + Environment.NewLine +
                                            "Date :" + DateTime.Now.ToString());
                                        sw.WriteLine(Environment.NewLine +
                                            "-----------------------------------------------------------------------------" +
                                            Environment.NewLine);
                                    }
                                }
                finally
                                {
                                }


            }

            else
            {
                // No file was posted; the message is appended after the label was cleared at the
                // start of the handler.
                lblError.Text += " -Please upload file in .xls or .xlsx format. For more details please check sample data.";
            }

            // Closes the shared connection at the end of every path that gets here, including
            // after the outer catch has logged an error.
            if (conn != null && conn.State == ConnectionState.Open)
            {
                conn.Close();
            }
        }
        /* Button Import Click event ends */

        /* Follow up Button Import Click event starts */
        /* Read data from excel, validate and save to database*/
        protected void btnfollowupupload_Click(object sender, EventArgs e)
        {
            // Same three-second pause and connection handling as the main import; this handler
            // writes its results to Label1, while the next statement clears lblError.
            System.Threading.Thread.Sleep(3000);
        /* Empty Error label*/
            lblError.Text = "";
        /* Open SQL Connection*/
            if (conn != null && conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }
        /* Empty Dataset String */
            string datasetname = "";

            // Works like btnUpload_Click, but with the second upload control, a file name test on
            // flwup, thirteen header rows, the t_followup table, its own dataset label and a
            // seven-day age filter.
            if (FileUpload1.HasFile)
            {


                // Errors outside the per-row handling are reported on Label1 and appended to the
                // same log file as the main import.
                try
                                {
                                    /* Save posted excel file on server */
                                    FileUpload1.ResolveClientUrl(FileUpload1.PostedFile.FileName);
                                    String uploadName = Path.GetFileName(FileUpload1.PostedFile.FileName);
                                    // Saved in the same /Files folder as main imports, so a
                                    // follow-up file with the same name as an earlier upload
                                    // replaces it.
                                    String fileName = Server.MapPath("/Files/" + uploadName);

                                    String Extension = Path.GetExtension(uploadName);
                                    // Same case-sensitive extension test as the main import; a
                                    // rejected file is never saved.
                                    if (Extension != ".xls" && Extension != ".xlsx")
                                    {
                                        Label1.Text = "Please upload file in .xls or .xlsx format.";
                                    }
                                    else if (fileName.Contains("flwup"))
                                    {
                                        // Only names whose mapped path contains flwup are saved
                                        // and processed.
                                        FileUpload1.PostedFile.SaveAs(fileName);

                                        /* Activate Excel on Server and open file. Select first sheet and delete the header*/
                                        Microsoft.Office.Interop.Excel.Application objExcel =
                                            new Microsoft.Office.Interop.Excel.Application();
                                        // Stays null until Open succeeds, which the finally block
                                        // uses to decide whether a workbook needs closing.
                                        Microsoft.Office.Interop.Excel.Workbook objWBook = null;
                                        try
                                        {

                                        objExcel.Visible = false;

                                        objWBook = objExcel.Workbooks.Open(fileName);

                                        Microsoft.Office.Interop.Excel.Worksheet objSheet = (Microsoft.Office.Interop.Excel.Worksheet)objWBook.ActiveSheet;
                                       

                                        // Deletes row 1 thirteen times, so original rows 1 to 13
                                        // go and original row 14 becomes the header row for the
                                        // HDR=Yes read below; this layout expects thirteen rows
                                        // above the header instead of the main import's
                                        // twenty-eight.
                                        for (int row = 1; row <= 13; row++)
                                        {
                                            ((Microsoft.Office.Interop.Excel.Range)objSheet.Rows[1])
                                                .Delete(Microsoft.Office.Interop.Excel.XlDeleteShiftDirection.xlShiftUp);
                                            // Saved after each deletion, as in the main import.
                                            objWBook.Save();

                                        }
                                        objWBook.Save();
                                        }
                                        finally
                                        {
                                            if (objWBook != null)
                                            {
                                                // Closes without saving; only the changes saved
                                                // above remain.
                                                objWBook.Close(false);
                                            }
                                            // Quits Excel even when opening or deleting rows
                                            // failed.
                                            objExcel.Application.Quit();
                                        }

                                        /* Set A New Dataset Name for Reports */
                                        var dsn = new DataTable();
                                        // Counts distinct follow-up labels loaded into t_followup
                                        // today, restricted to values containing set_Flwup, so
                                        // that this upload can be numbered. Example: one existing
                                        // label gives set_Flwup2_ followed by the current date and
                                        // time; none gives set_Flwup followed by the time, with no
                                        // number or underscore.
                                        SqlDataAdapter adapter1 = new SqlDataAdapter(
                                            "Select distinct DataSource from t_followup where cast(dataloaddate as date) = cast(getdate() as date) " +
                                                                                                                       "and Datasource like " +
                                                                                                                       @"'%set_Flwup%' ", conn);
                                        adapter1.Fill(dsn);
                                        if (dsn.Rows.Count > 0)
                                        {
                                            datasetname = "set_Flwup" + (dsn.Rows.Count + 1) + "_" + DateTime.Now;
                                        }
                                        else
                                        {
                                            datasetname = "set_Flwup" + DateTime.Now;
                                        }
                                        /* Only accept .xls or .xlsx files */
                                        if (Extension != ".xls" && Extension != ".xlsx")
                                        {
                                            Label1.Text = "Please upload file in .xls or .xlsx format.";
                                        }
                                        else
                                        {
                                            int TotalRow = 0;
                                            int Duplicate = 0;
                                            int notUploaded = 0;
                                            // Holds every row of the first listed sheet after the
                                            // header rows were removed.
                                            DataTable dt_GmsData = new DataTable();
                                            /* Read file data into a datatable */
                                            string ConnectionString =
                                                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source='" +
                                                fileName + "';" +
                                                "Extended Properties= 'Excel 12.0;HDR=Yes;IMEX=1'";


                                            // The using block disposes the connection even if the
                                            // schema read or Fill throws.
                                            using (OleDbConnection Connection =
                                                new OleDbConnection(ConnectionString))
                                            {
                                            Connection.Open();
                                            DataTable dt = Connection.GetOleDbSchemaTable(
                                                OleDbSchemaGuid.Tables, null);



                                            // First table in the provider's list; an empty list
                                            // makes Rows[0] throw to the outer catch.
                                            string sheet1 = dt.Rows[0]["TABLE_NAME"].
                                                ToString();

                                            string selectstr = "Select * from [" + sheet1 + "]";
                                            OleDbDataAdapter Command =
                                                new OleDbDataAdapter(selectstr, Connection);
                                            Command.Fill(dt_GmsData);
                                            Connection.Close();
                                            }
                                            // As in the main import, the last three rows read are
                                            // skipped; with 20 rows read, indexes 0 to 16 are
                                            // processed.
                                            int i = 0;
                                            /* Convert record by record and save on [t_followup] table */
                                            while (i < dt_GmsData.Rows.Count - 3)
                                            {
                                                // A failing row adds its message to Label1, counts
                                                // in notUploaded, and the loop continues.
                                                try
                                                {
                                                    TotalRow += 1;

                                                    // Uses the same column names and the same mobile
                                                    // clean-up and country prefix rules as the main
                                                    // import, so both tables store numbers in one
                                                    // format.
                                                    string lead_id = dt_GmsData.Rows[i]["Lead ID"].ToString();
                                                    string Country = dt_GmsData.Rows[i]["Country"].ToString().Replace("'", "").Trim();
                                                    string Mobile = dt_GmsData.Rows[i]["Mobile"].ToString().Replace("'", "").Replace("٠", "0").Replace("١", "1").Replace("٢", "2").Replace("٣", "3").Replace("٤", "4").Replace("٥", "5").Replace("٦", "6").Replace("٧", "7").Replace("٨", "8").Replace("٩", "9").Replace(" ", "").Replace("-", "").Trim();

                                                    /* Standardize mobile number - country code */
                                                    if (Country == "Saudi Arabia")
                                                    {
                                                        // Saudi Arabia: the last nine characters are kept
                                                        // behind 00966, or the whole value when it is
                                                        // shorter.
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "00966" + Mobile.Substring(Mobile.Length - 9, 9);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00966" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Kuwait")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00965" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00965" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Oman")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00968" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00968" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Lebanon")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00961" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00961" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Bahrain")
                                                    {
                                                        if (Mobile.Length >= 8)
                                                        {
                                                            Mobile = "00973" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00973" + Mobile;
                                                        }
                                                    }
                                                    // A single leading 0 is added instead of a country
                                                    // prefix, as in the main import.
                                                    if (Country == "United Arab Emirates")
                                                    {
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "0" + Mobile.Substring(Mobile.Length - 9, 9);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "0" + Mobile;
                                                        }
                                                    }
                                                    if (Country == "Qatar")
                                                    {
                                                        if (Mobile.Length >= 9)
                                                        {
                                                            Mobile = "00974" + Mobile.Substring(Mobile.Length - 8, 8);
                                                        }
                                                        else
                                                        {
                                                            Mobile = "00974" + Mobile;
                                                        }
                                                    }


                                                    // The duplicate test looks only in t_followup, so a
                                                    // lead already imported into t_data can still be
                                                    // added here. A repeated pair later in the same file
                                                    // counts as a duplicate because earlier rows are
                                                    // inserted first.
                                                    string SQlquery =
                                                        @"Select * from t_followup where " + @" EMSreferencenumber like " +
                                                        " @lead_id " + @"and mobile like " +
                                                                             "@mobile";

                                                    SqlDataAdapter adapter = new SqlDataAdapter(SQlquery, conn);
                                                    adapter.SelectCommand.Parameters.AddWithValue("@lead_id", lead_id);
                                                    adapter.SelectCommand.Parameters.AddWithValue("@mobile", Mobile);
                                                    var dtDuplicate = new DataTable();
                                                    adapter.Fill(dtDuplicate);
                                                    // The duplicate check runs before the age test, so a
                                                    // row already present is reported as a duplicate
                                                    // whatever its date.
                                                    if (dtDuplicate.Rows.Count > 0)
                                                    {
                                                        Duplicate++;
                                                    }
                                                    else
                                                    {
                                                        /* Save only data which is older then 7 days */
                                                        string Create = dt_GmsData.Rows[i]["Create Date"].ToString().Replace("'", "").Trim();
                                                        // Parses Create Date under the current culture;
                                                        // empty or unreadable text throws into the per-row
                                                        // catch.
                                                        DateTime createdate = Convert.ToDateTime(Create);
                                                        // Rows created after midnight seven days ago are not
                                                        // saved and are counted in notUploaded, so they
                                                        // lower the uploaded figure without any error
                                                        // message. Example: measured from the start of
                                                        // today, a row created six days earlier is skipped,
                                                        // while one created exactly seven or eight days
                                                        // earlier is imported.
                                                        if (createdate > DateTime.Now.Date.AddDays(-7))
                                                        {
                                                            notUploaded++;
                                                        }
                                                        else
                                                        {
                                                            // Title, LeadSource and Telephone are stored empty;
                                                            // the remaining fields are cleaned the same way as
                                                            // in the main import.
                                                            string Title = "";
                                                            string Enquiry_Type = dt_GmsData.Rows[i]["Enquiry Type"].ToString().Replace("'", "").Trim();
                                                            string LeadSource = "";
                                                            string FirstName = dt_GmsData.Rows[i]["First Name"].ToString().Replace("'", "").Trim();
                                                            string LastName = dt_GmsData.Rows[i]["Last Name"].ToString().Replace("'", "").Trim();
                                                            string Dealer = dt_GmsData.Rows[i]["Dealer"].ToString().Replace("'", "").Trim();
                                                            string Address = dt_GmsData.Rows[i]["Showroom"].ToString().Replace("'", "").Trim();
                                                            string City = dt_GmsData.Rows[i]["Location"].ToString().Replace("'", "").Trim();
                                                            string Telephone = "";
                                                            string Email = dt_GmsData.Rows[i]["Email"].ToString().Replace("'", "").Trim();
                                                            string DealerCode = dt_GmsData.Rows[i]["Dealer Code"].ToString().Replace("'", "").Trim();
                                                            string Brand = dt_GmsData.Rows[i]["Brand"].ToString().Replace("'", "").Trim();
                                                            string Line = dt_GmsData.Rows[i]["Line"].ToString().Replace("'", "").Trim();
                                                            string EnquiryDate =
                                                                dt_GmsData.Rows[i]["Create Date"].ToString().Replace("'", "").Trim();
                                                            string Language = dt_GmsData.Rows[i]["Entry Form"].ToString().Replace("'", "").Trim();
                                                            string Shrm_SvCtr =
                                                                dt_GmsData.Rows[i]["Showroom"].ToString().Replace("'", "").Trim();
                                                            string SourceSite =
                                                                dt_GmsData.Rows[i]["Lead Source"].ToString().Replace("'", "").Trim();
                                                            string CampaignSource =
                                                                dt_GmsData.Rows[i]["Campaign Source"].ToString().Replace("'", "").Trim();
                                                            string CampaignName =
                                                                dt_GmsData.Rows[i]["Campaign Name"].ToString().Replace("'", "").Trim();
                                                            string CampaignMedium =
                                                                dt_GmsData.Rows[i]["Campaign Medium"].ToString().Replace("'", "").Trim();
                                                            // Create Date is parsed a second time here for the
                                                            // stored EnquiryDate; the earlier parse has already
                                                            // rejected unreadable text.
                                                            DateTime dtm = Convert.ToDateTime(EnquiryDate);

                                                            // Separate round-robin using the followupassigned
                                                            // flag, so follow-up assignment does not move the
                                                            // main import's isassigned rotation. When every
                                                            // eligible agent is flagged, all flags are cleared
                                                            // and the cycle restarts.
                                                            string sqlu = "Select * from t_user where toassign='Y' and followupassigned is NULL";
                                                            SqlDataAdapter adapter2 = new SqlDataAdapter(sqlu, conn);
                                                            var dt2 = new DataTable();
                                                            adapter2.Fill(dt2);
                                                            if (dt2.Rows.Count == 0)
                                                            {
                                                                string sqlu5 = "Update t_user set followupassigned = NULL where toassign='Y'";
                                                                SqlCommand cmd5 = new SqlCommand(sqlu5, conn);
                                                                cmd5.ExecuteNonQuery();
                                                            }


                                                            /* Get the first one user with sequence for whom the data is yet to be assigned*/
                                                            string sqlu1 = "Select top 1 srno,UserName from t_user where toassign='Y'" +
                                                                           @" and followupassigned is NULL ORDER BY SRNO";
                                                            SqlDataAdapter adapter3 = new SqlDataAdapter(sqlu1, conn);
                                                            var dt1 = new DataTable();
                                                            adapter3.Fill(dt1);
                                                            // Empty only when no agent has toassign='Y'; the row
                                                            // is reported on Label1 and counted as not uploaded.
                                                            if (dt1.Rows.Count == 0)
                                                            {
                                                                Label1.Text += " -Error on row " + TotalRow + " No agent to assign";
                                                                notUploaded += 1;
                                                            }
                                                            else
                                                            {
                                                                /* Assign user and save data in [t_followup] table */
                                                                string userno = dt1.Rows[0]["srno"].ToString();

                                                                // Unlike the t_data insert, this one writes no
                                                                // source-site, campaign, comment or entry-date
                                                                // columns; callstatus is fixed to '28' and Locked to
                                                                // 'N'.
                                                                string sql =
                                                                    "insert into t_followup ([Enquiry_Type],[LeadSource],[EMSreferencenumber]," +
                                                                    "[Title],[FirstName],[LastName],[Address]," +
                                                                    "[City],[Mobile],[Telephone],[Email],[Country]," +
                                                                    "[Dealer],[DealerCode],[Brand],[Line],[EnquiryDate]," +
                                                                    "[Language],[Shrm_SvCtr]," +
                                                                    "[callstatus],[userid],[Locked],[DataSource]) " +
                                                                    "values (@Enquiry_Type,@LeadSource,@EMSreferencenumber," +
                                                                    "@Title,@FirstName,@LastName,@Address," +
                                                                    "@City,@Mobile,@Telephone,@Email,@Country," +
                                                                    "@Dealer,@DealerCode,@Brand,@Line,@EnquiryDate," +
                                                                    "@Language,@Shrm_SvCtr," +
                                                                    "'28',@userid,'N',@DataSource)";
                                                                SqlCommand cmd = new SqlCommand(sql, conn);
                                                                cmd.Parameters.AddWithValue("@Enquiry_Type", Enquiry_Type);
                                                                cmd.Parameters.AddWithValue("@LeadSource", LeadSource);
                                                                cmd.Parameters.AddWithValue("@EMSreferencenumber", lead_id);
                                                                cmd.Parameters.AddWithValue("@Title", Title);
                                                                cmd.Parameters.AddWithValue("@FirstName", FirstName);
                                                                cmd.Parameters.AddWithValue("@LastName", LastName);
                                                                cmd.Parameters.AddWithValue("@Address", Address);
                                                                cmd.Parameters.AddWithValue("@City", City);
                                                                cmd.Parameters.AddWithValue("@Mobile", Mobile);
                                                                cmd.Parameters.AddWithValue("@Telephone", Telephone);
                                                                cmd.Parameters.AddWithValue("@Email", Email);
                                                                cmd.Parameters.AddWithValue("@Country", Country);
                                                                cmd.Parameters.AddWithValue("@Dealer", Dealer);
                                                                cmd.Parameters.AddWithValue("@DealerCode", DealerCode);
                                                                cmd.Parameters.AddWithValue("@Brand", Brand);
                                                                cmd.Parameters.AddWithValue("@Line", Line);
                                                                // Sent as the parsed DateTime re-formatted as text
                                                                // under the current culture.
                                                                cmd.Parameters.AddWithValue("@EnquiryDate", dtm.ToString());
                                                                cmd.Parameters.AddWithValue("@Language", Language);
                                                                cmd.Parameters.AddWithValue("@Shrm_SvCtr", Shrm_SvCtr);
                                                                cmd.Parameters.AddWithValue("@userid", userno);
                                                                cmd.Parameters.AddWithValue("@DataSource", datasetname);
                                                                // Inserted outside any transaction, as in the main
                                                                // import, so earlier rows stay saved if a later one
                                                                // fails.
                                                                cmd.ExecuteNonQuery();

                                                                // Marks the agent as served in the follow-up cycle
                                                                // so that the next row goes to the next srno.
                                                                string sqlu31 = "Update t_user set followupassigned ='Y' where srno = @srno";
                                                                SqlCommand cmd1 = new SqlCommand(sqlu31, conn);
                                                                cmd1.Parameters.AddWithValue("@srno", userno);
                                                                cmd1.ExecuteNonQuery();
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception exception)
                                                {
                                                    // Row errors accumulate in Label1 together with the
                                                    // row number.
                                                    Label1.Text += " -Error on row " + TotalRow + " " + exception.Message;
                                                    notUploaded += 1;
                                                }

                                                i += 1;
                                            }

                                            
                                            // Same count check as the main import; the uploaded
                                            // figure subtracts duplicates and also both failed and
                                            // too-recent rows, since both are counted in
                                            // notUploaded.
                                            if (TotalRow == dt_GmsData.Rows.Count - 3)
                                            {
                                                Label1.Text += " - " + (TotalRow - Duplicate - notUploaded) + " rows uploaded. " +
                                                               Duplicate + " duplicates in the file. Total data is " + TotalRow;
                                            }
                                            else
                                            {
                                                Label1.Text += " -Error Data count with dataloaded not matching, Only " +
                                                               (TotalRow - Duplicate - notUploaded) + " rows uploaded.";
                                            }



                                        }

                                    }
                                    else
                                    {
                                        // An .xls or .xlsx whose mapped path lacks flwup is not
                                        // saved, and Label1 is set to this text.
                                        Label1.Text = "Wrong file selected";
                                    }
                                }

                                catch(Exception ex)
                                {
                                    // Same logging as the main import, with the same
                                    // LANRERIA_IMPORT prefix, so log entries do not show which
                                    // button failed.
                                    Label1.Text += ex.Message;
                                    using (StreamWriter sw = new StreamWriter(FilePath, true))
                                    {
                                        sw.WriteLine("Message : LANRERIA_IMPORT" + ex.Message + Environment.NewLine +
                                            "StackTrace :" + ex.StackTrace + Environment.NewLine +
                                            "Date :" + DateTime.Now.ToString());
                                        sw.WriteLine(Environment.NewLine +
                                            "-----------------------------------------------------------------------------" +
                                            Environment.NewLine);
                                    }
                                }
                finally
                                {
                                }

            }

            else
            {
                // No file was posted to FileUpload1.
                Label1.Text += " -Please upload file in .xls or .xlsx format. For more details please check sample data.";
            }

            // Closes the shared connection at the end of the handler.
            if (conn != null && conn.State == ConnectionState.Open)
            {
                conn.Close();
            }

        }
        /* Follow up Button Import Click event ends */

    }
}
