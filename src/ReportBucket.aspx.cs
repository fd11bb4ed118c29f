/*
 * Shows three per-agent bucket grids for the current month on every request, plus a grid of active
 * users with assignment checkboxes on the first load. Four export buttons build a filtered SELECT
 * over one of the CompleteData tables and stream the result as an .xlsx download through
 * ClosedXML. The assign button writes each user's checkbox back to t_user. The conn field is
 * shared by all of these methods: the adapters open and close it themselves, while fillgrid and
 * btnAssign_Click open it explicitly.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ClosedXML.Excel;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace LANRERIA
{
    public partial class ReportBucket : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl details;
        protected System.Web.UI.WebControls.TextBox txtrangestart;
        protected AjaxControlToolkit.CalendarExtender txtrangestart_CalendarExtender;
        protected System.Web.UI.WebControls.TextBox txtrangeend;
        protected AjaxControlToolkit.CalendarExtender txtrangeend_CalendarExtender;
        protected System.Web.UI.WebControls.DropDownList ddlCountry;
        protected System.Web.UI.WebControls.Button btncall;
        protected System.Web.UI.WebControls.Button btnComFollowup;
        protected System.Web.UI.WebControls.Button btnLostLeads;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button btnDailyLoaddate;
        protected System.Web.UI.WebControls.GridView gvbucket;
        protected System.Web.UI.WebControls.GridView gvBucketFloowup;
        protected System.Web.UI.WebControls.GridView gvLostlead;
        protected System.Web.UI.WebControls.GridView Gridview1;
        protected System.Web.UI.WebControls.Button btnAssign;
        /// <summary>
        /// A single connection per page instance. SqlDataAdapter.Fill opens it when it is closed
        /// and closes it again afterwards, so filldata and the exports need no Open call.
        /// </summary>
        SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString());

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the earliest date the end calendar offers on every request. On a postback,
            // txtrangestart_TextChanged runs after Page_Load and can move this bound later for
            // that response.
            txtrangeend_CalendarExtender.StartDate = new DateTime(2020, 10, 22);
            // The bucket grids are re-queried on every request, postbacks included. fillgrid runs
            // only on the first load, so the posted checkbox states are not rebound away before
            // btnAssign_Click reads them.
            filldata();
            if (!IsPostBack)
                fillgrid();
        }
        protected void filldata()
        {
            DataSet ds1 = new DataSet();
            // month_ is compared with the month number of the server's current date only, so rows
            // carrying that month number match whatever their year.
            SqlDataAdapter adp1 = new SqlDataAdapter(new SqlCommand("Select [Fullname] as Agent, [NewLead],[CallBack],[NoAnswer] from bucket where month_ in (month(getdate()))", conn));
            adp1.Fill(ds1);
            gvbucket.DataSource = ds1;
            gvbucket.DataBind();

            DataSet ds2 = new DataSet();
            SqlDataAdapter adp2 = new SqlDataAdapter(new SqlCommand("Select [Fullname] as Agent,[NewLead],[CallBack],[NoAnswer] from bucket_followup where month_ in (month(getdate()))", conn));
            adp2.Fill(ds2);
            gvBucketFloowup.DataSource = ds2;
            gvBucketFloowup.DataBind();

            DataSet ds3 = new DataSet();
            SqlDataAdapter adp3 = new SqlDataAdapter(new SqlCommand("Select [Fullname] as Agent,[NewLead],[CallBack],[NoAnswer] from bucket_Lostleads where month_ in (month(getdate()))", conn));
            adp3.Fill(ds3);
            gvLostlead.DataSource = ds3;
            gvLostlead.DataBind();
        }

        /// <summary>
        /// Exports CompleteData filtered by the form. The base condition srno &lt;&gt; 0 lets each
        /// optional filter start with "and". Country is a substring match, with wildcards on both
        /// sides of the parameter. Each date box, when filled, adds an inclusive bound on the load
        /// date.
        /// </summary>
        protected void btncall_Click(object sender, EventArgs e)
        {
            string query;
            List<SqlParameter> parameters = new List<SqlParameter>();

            query = "select * from CompleteData where srno <>0 ";

            if (ddlCountry.SelectedValue != "")
            {
                query = query + "  and Country like '%' + @country + '%' ";
                parameters.Add(new SqlParameter("@country", ddlCountry.SelectedValue.ToString()));
            }

            if (txtrangestart.Text != "")
            {
                // The date text is sent as a string and converted by SQL Server, so its accepted
                // formats follow the server's date settings; text it cannot convert makes Fill
                // throw. Casting dataloaddate to date drops the time, so a row loaded late on the
                // end day still satisfies the end bound.
                query = query + "  and cast(dataloaddate as date) >= cast(@rangestart as date) ";
                parameters.Add(new SqlParameter("@rangestart", txtrangestart.Text));
            }
            if (txtrangeend.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) <= cast(@rangeend as date) ";
                parameters.Add(new SqlParameter("@rangeend", txtrangeend.Text));
            }
            // Every fragment above ends with a space, which keeps "order by" separated from the
            // last condition.
            query = query + "order by lastdatechecked desc";
            exportexcel(query, "completedata", parameters.ToArray());


        }
        /// <summary>
        /// Same filters as btncall_Click, applied to CompleteData_Followup and exported to a sheet
        /// named "Complete Followup".
        /// </summary>
        protected void btnHistory_Click(object sender, EventArgs e)
        {
            string query;
            List<SqlParameter> parameters = new List<SqlParameter>();

            query = "select * from CompleteData_Followup  where srno <>0 ";

            if (ddlCountry.SelectedValue != "")
            {
                query = query + "  and Country like '%' + @country + '%' ";
                parameters.Add(new SqlParameter("@country", ddlCountry.SelectedValue.ToString()));
            }

            if (txtrangestart.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) >= cast(@rangestart as date) ";
                parameters.Add(new SqlParameter("@rangestart", txtrangestart.Text));
            }
            if (txtrangeend.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) <= cast(@rangeend as date) ";
                parameters.Add(new SqlParameter("@rangeend", txtrangeend.Text));
            }
            query = query + "order by lastdatechecked desc";
            exportexcel(query, "Complete Followup", parameters.ToArray());
        }
        /// <summary>
        /// Public overload for callers with a query that takes no parameters; it forwards an empty
        /// parameter array.
        /// </summary>
        public void exportexcel(string SQL, string type)
        {
            exportexcel(SQL, type, new SqlParameter[0]);
        }

        /// <summary>
        /// Runs the query into a DataTable and turns it into a one-sheet workbook whose sheet is
        /// named by type. It then replaces the page response with that workbook as an attachment.
        /// type also becomes part of the file name, e.g.
        /// LANRERIA-completedata-yyyyMMdd-HHmmss.xlsx.
        /// </summary>
        private void exportexcel(string SQL, string type, SqlParameter[] parameters)
        {

            using (conn)
            {
                using (SqlCommand cmd = new SqlCommand(SQL))
                {
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.Connection = conn;
                        // The parameters were created by the caller for this command only and are
                        // attached to it here, matching the @ names built into SQL.
                        cmd.Parameters.AddRange(parameters);
                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            //Fill the DataTable with records from Table.
                            sda.Fill(dt);

                            //Export the DataTable to Excel
                            using (XLWorkbook wb = new XLWorkbook())
                            {
                                // ClosedXML builds the sheet from the DataTable, with its column
                                // names as the header row.
                                wb.Worksheets.Add(dt, type);
                                // The timestamp becomes part of the download file name, so it holds
                                // no slashes, colons or spaces.
                                DateTime now = DateTime.Now;
                                // Clearing first removes any page output already buffered, so the
                                // download holds only workbook bytes.
                                Response.Clear();
                                Response.Buffer = true;
                                Response.Charset = "";
                                Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                                Response.AddHeader("content-disposition", "attachment;filename=LANRERIA-" + type + "-" + now.ToString("yyyyMMdd-HHmmss") + ".xlsx");
                                using (MemoryStream MyMemoryStream = new MemoryStream())
                                {
                                    // The whole workbook is saved into memory before any byte goes
                                    // to the client, so the headers above are sent with a complete
                                    // file.
                                    wb.SaveAs(MyMemoryStream);
                                    MyMemoryStream.WriteTo(Response.OutputStream);
                                    Response.Flush();
                                    // Response.End stops page processing here, so no page HTML is
                                    // rendered after the file.
                                    Response.End();
                                }
                            }
                        }
                    }
                }
            }

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Response.Redirect("Import.aspx");
        }

        /// <summary>
        /// Exports CompleteData with the same filters as btncall_Click. When both date boxes are
        /// empty, it instead limits rows to those loaded on the database server's current day. If
        /// only one box is filled, that one bound applies and the today filter is not added.
        /// </summary>
        protected void btnDailyLoaddate_Click(object sender, EventArgs e)
        {
            string query;
            List<SqlParameter> parameters = new List<SqlParameter>();

            query = "select * from CompleteData  where srno <>0 ";

            if (ddlCountry.SelectedValue != "")
            {
                query = query + "  and Country like '%' + @country + '%' ";
                parameters.Add(new SqlParameter("@country", ddlCountry.SelectedValue.ToString()));
            }

            if (txtrangestart.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) >= cast(@rangestart as date) ";
                parameters.Add(new SqlParameter("@rangestart", txtrangestart.Text));
            }
            if (txtrangeend.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) <= cast(@rangeend as date) ";
                parameters.Add(new SqlParameter("@rangeend", txtrangeend.Text));
            }
            if (txtrangestart.Text == "" && txtrangeend.Text == "")
            {
                // getdate() is the database server's clock, so "today" follows the server's date
                // rather than the browser's.
                query = query + "  and cast(dataloaddate as date) = cast(getdate() as date) ";
            }
            query = query + "order by lastdatechecked desc";
            exportexcel(query, "DataloadToday", parameters.ToArray());
        }

        /// <summary>
        /// Same filters as btncall_Click, applied to CompleteData_Lostleads and exported to a sheet
        /// named "Complete LostLeads".
        /// </summary>
        protected void btnLostLeads_Click(object sender, EventArgs e)
        {
            string query;
            List<SqlParameter> parameters = new List<SqlParameter>();

            query = "select * from CompleteData_Lostleads  where srno <>0 ";

            if (ddlCountry.SelectedValue != "")
            {
                query = query + "  and Country like '%' + @country + '%' ";
                parameters.Add(new SqlParameter("@country", ddlCountry.SelectedValue.ToString()));
            }

            if (txtrangestart.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) >= cast(@rangestart as date) ";
                parameters.Add(new SqlParameter("@rangestart", txtrangestart.Text));
            }
            if (txtrangeend.Text != "")
            {
                query = query + "  and cast(dataloaddate as date) <= cast(@rangeend as date) ";
                parameters.Add(new SqlParameter("@rangeend", txtrangeend.Text));
            }
            query = query + "order by lastdatechecked desc";
            exportexcel(query, "Complete LostLeads", parameters.ToArray());
        }

        /// <summary>
        /// Once a start date is entered, the end calendar stops offering earlier days. Text that
        /// does not parse as a date leaves the fixed bound set in Page_Load.
        /// </summary>
        protected void txtrangestart_TextChanged(object sender, EventArgs e)
        {
            DateTime rangeStart;
            if (DateTime.TryParse(txtrangestart.Text, out rangeStart))
                txtrangeend_CalendarExtender.StartDate = rangeStart;
        }

        /// <summary>
        /// True when the text holds a capital Y anywhere. The check is case-sensitive: "Y" gives
        /// true, while "y" and "" give false. A null argument throws.
        /// </summary>
        protected bool GetStatus(string str)
        {
            if (str.Contains("Y"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Binds active users to Gridview1, leaving out srno 1, 100 and 101. Any exception is
        /// swallowed, leaving the grid unbound, and finally always closes the shared connection.
        /// </summary>
        public void fillgrid()
        {
            try
            {
                string strselectdata = "SELECT srno,username,toassign FROM t_user where IsActive='Y' and srno not in (1,100,101)";
                SqlCommand cmdselectdata = new SqlCommand(strselectdata, conn);
                conn.Open();
                var sda = new SqlDataAdapter(cmdselectdata);
                DataSet dt = new DataSet();
                sda.Fill(dt);
                Gridview1.DataSource = dt;
                Gridview1.DataBind();
            }
            catch (Exception)
            {

            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Runs one reused UPDATE per grid row. Its parameters are cleared before each row, so
        /// values never carry over from the previous row. A checked cbAssign stores "Y" and an
        /// unchecked one stores an empty string; the row's key comes from the lblSrno label in its
        /// template.
        /// </summary>
        protected void btnAssign_Click(object sender, EventArgs e)
        {
            using (conn)
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandText = "UPDATE t_user SET [toassign] = @active WHERE srno=@srno";
                    cmd.Connection = conn;
                    conn.Open();
                    foreach (GridViewRow row in Gridview1.Rows)
                    {
                        string srno = (row.FindControl("lblSrno") as Label).Text;
                        string active = "";
                        if ((row.FindControl("cbAssign") as CheckBox).Checked)
                        {
                            active = "Y";
                        }
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@srno", srno);
                        cmd.Parameters.AddWithValue("@active", active);
                        cmd.ExecuteNonQuery();

                    }
                    conn.Close();
                    // Redirecting to the same URL starts a fresh GET, so IsPostBack is false and
                    // fillgrid rebinds the grid from the values just saved.
                    Response.Redirect(Request.Url.AbsoluteUri);
                }
            }
        }
    }
}
