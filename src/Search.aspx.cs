/*
 * Search page over three lead tables. On first load it copies the "search" query value into the
 * search box and fills the status list. Pressing Search reads every row of CompleteData,
 * CompleteData_Followup and CompleteData_Lostleads into Records lists, filters them in memory and
 * binds one grid per table. Clicking an srno link in a grid redirects to that table's detail page
 * with the row's srno in the query string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
namespace LANRERIA
{
    public partial class Search : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtSearch;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlCallstatus;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView GVLISTTOCALL;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.GridView GridView2;
        /// <summary>
        /// Used only by fillddl; filldata opens its own connection for each table.
        /// </summary>
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString());
        protected void Page_Load(object sender, EventArgs e)
        {
            // Prefilling only on the first request keeps whatever the user typed on later
            // postbacks. No search runs here; the grids fill only when the Search button is
            // pressed.
            if (!IsPostBack && Request.QueryString["search"] != null && !string.IsNullOrEmpty(Request.QueryString["search"]))
            {
                txtSearch.Text = Request.QueryString["search"].ToString();
            }
            if (!IsPostBack)
            {
                fillddl();

            }
        }

        /// <summary>
        /// Loads three tables one after another, each through its own connection disposed by using.
        /// Each table is filtered and bound to its grid before the next is read.
        /// </summary>
        private void filldata()
        {
            List<Records> records = new List<Records>();
            using (System.Data.SqlClient.SqlConnection cs = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString()))
            {
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // No WHERE clause: every row is brought into memory, and all filtering happens
                    // in C# afterwards. Where keeps the lastdatechecked order from the query.
                    cmd.CommandText = "Select * from Completedata order by lastdatechecked desc";
                    cs.Open();
                    cmd.Connection = cs;
                    using (System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        while (sdr.Read())
                        {
                            // Each value goes through ToString, and a DBNull becomes an empty
                            // string, so the later Contains calls never meet null. In this table
                            // the reference number comes from lead_id and the user from fullname.
                            Records re = new Records
                            {
                                srno = sdr["srno"].ToString(),
                                EMSreferencenumber = sdr["lead_id"].ToString(),
                                FirstName = sdr["FirstName"].ToString(),
                                LastName = sdr["LastName"].ToString(),
                                Mobile = sdr["Mobile"].ToString(),
                                Telephone = sdr["Telephone"].ToString(),
                                Email = sdr["Email"].ToString(),
                                AppointmentDate = sdr["AppointmentDate"].ToString(),
                                Status = sdr["callstatus"].ToString(),
                                Username = sdr["fullname"].ToString(),
                                CallBackDate = sdr["CallBackDate"].ToString(),
                                Lastdatechecked = sdr["Lastdatechecked"].ToString()
                            };
                            records.Add(re);
                        }
                    }
                    cs.Close();
                }
            }

            List<Records> someRecordListfilter = new List<Records>();
            if (txtSearch.Text != "")
            {
                // string.Contains is a case-sensitive ordinal substring test over seven fields.
                // For example, "987" matches mobile 09876543 but "smith" does not match "Smith".
                someRecordListfilter = records.Where(s => s.srno.Contains(txtSearch.Text) || s.FirstName.Contains(txtSearch.Text) || s.LastName.Contains(txtSearch.Text) || s.Mobile.Contains(txtSearch.Text) || s.Telephone.Contains(txtSearch.Text) || s.Email.Contains(txtSearch.Text) || s.EMSreferencenumber.Contains(txtSearch.Text)).ToList();
            }
            
            // The empty value is the "Select Status" placeholder added by fillddl. A real status
            // is compared by the item's visible text, which is the callstatus name rather than its
            // srno value, using exact case-sensitive equality.
            if (ddlCallstatus.SelectedValue != "")
            {
                someRecordListfilter = records.Where(s => s.Status == ddlCallstatus.SelectedItem.Text).ToList();
            }

            // With no search text and no status chosen, the filtered list stays empty, so the grid
            // shows no rows.
            GVLISTTOCALL.DataSource = someRecordListfilter;
            GVLISTTOCALL.DataBind();

            // The CompleteData rows are already bound, so the list is emptied before the next
            // table is read.
            records.Clear();
            List<Records> recordsfollowup = new List<Records>();
            using (System.Data.SqlClient.SqlConnection cs = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString()))
            {
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "Select * from CompleteData_Followup order by lastdatechecked desc";
                    cs.Open();
                    cmd.Connection = cs;
                    using (System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        while (sdr.Read())
                        {
                            // The two later tables supply the reference number from their own
                            // EMSreferencenumber column and the user from agentname, not from
                            // lead_id and fullname.
                            Records re = new Records
                            {
                                srno = sdr["srno"].ToString(),
                                EMSreferencenumber = sdr["EMSreferencenumber"].ToString(),
                                FirstName = sdr["FirstName"].ToString(),
                                LastName = sdr["LastName"].ToString(),
                                Mobile = sdr["Mobile"].ToString(),
                                Telephone = sdr["Telephone"].ToString(),
                                Email = sdr["Email"].ToString(),
                                AppointmentDate = sdr["AppointmentDate"].ToString(),
                                Status = sdr["callstatus"].ToString(),
                                Username = sdr["agentname"].ToString(),
                                CallBackDate = sdr["CallBackDate"].ToString(),
                                Lastdatechecked = sdr["Lastdatechecked"].ToString()
                            };
                            recordsfollowup.Add(re);
                        }
                    }
                    cs.Close();
                }
            }

            List<Records> someRecordListfilterfollowup = new List<Records>();
            if (txtSearch.Text != "")
            {
                someRecordListfilterfollowup = recordsfollowup.Where(s => s.srno.Contains(txtSearch.Text) || s.FirstName.Contains(txtSearch.Text) || s.LastName.Contains(txtSearch.Text) || s.Mobile.Contains(txtSearch.Text) || s.Telephone.Contains(txtSearch.Text) || s.Email.Contains(txtSearch.Text) || s.EMSreferencenumber.Contains(txtSearch.Text)).ToList();
            }
            
            if (ddlCallstatus.SelectedValue != "")
            {
                someRecordListfilterfollowup = recordsfollowup.Where(s => s.Status == ddlCallstatus.SelectedItem.Text).ToList();
            }

            GridView1.DataSource = someRecordListfilterfollowup;
            GridView1.DataBind();

            List<Records> recordsLostleads = new List<Records>();
            using (System.Data.SqlClient.SqlConnection cs = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString()))
            {
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "Select * from CompleteData_Lostleads order by lastdatechecked desc";
                    cs.Open();
                    cmd.Connection = cs;
                    using (System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        while (sdr.Read())
                        {
                            Records re = new Records
                            {
                                srno = sdr["srno"].ToString(),
                                EMSreferencenumber = sdr["EMSreferencenumber"].ToString(),
                                FirstName = sdr["FirstName"].ToString(),
                                LastName = sdr["LastName"].ToString(),
                                Mobile = sdr["Mobile"].ToString(),
                                Telephone = sdr["Telephone"].ToString(),
                                Email = sdr["Email"].ToString(),
                                Status = sdr["callstatus"].ToString(),
                                Username = sdr["agentname"].ToString(),
                                CallBackDate = sdr["CallBackDate"].ToString(),
                                Lastdatechecked = sdr["Lastdatechecked"].ToString(),
                                AppointmentDate  = ""
                            };
                            recordsLostleads.Add(re);
                        }
                    }
                    cs.Close();
                }
            }

            List<Records> someRecordListfilterLostleads = new List<Records>();
            if (txtSearch.Text != "")
            {
                someRecordListfilterLostleads = recordsLostleads.Where(s => s.srno.Contains(txtSearch.Text) || s.FirstName.Contains(txtSearch.Text) || s.LastName.Contains(txtSearch.Text) || s.Mobile.Contains(txtSearch.Text) || s.Telephone.Contains(txtSearch.Text) || s.Email.Contains(txtSearch.Text) || s.EMSreferencenumber.Contains(txtSearch.Text)).ToList();
            }
            if (ddlCallstatus.SelectedValue != "")
            {
                someRecordListfilterLostleads = recordsLostleads.Where(s => s.Status == ddlCallstatus.SelectedItem.Text).ToList();
            }

            GridView2.DataSource = someRecordListfilterLostleads;
            GridView2.DataBind();
        }

        /// <summary>
        /// Binds the status list from t_callstatus, showing callstatus as text and srno as value.
        /// The adapter opens and closes conn itself. The placeholder inserted at index 0 has an
        /// empty value, which filldata reads as "no status filter".
        /// </summary>
        private void fillddl()
        {
            string strselectdata = "Select srno,callstatus from t_callstatus";
            SqlCommand cmdselectdata = new SqlCommand(strselectdata, conn);
            var sda = new SqlDataAdapter(cmdselectdata);
            DataTable dt = new DataTable();
            sda.Fill(dt);
            ddlCallstatus.DataSource = dt;

            ddlCallstatus.DataTextField = "callstatus";
            ddlCallstatus.DataValueField = "Srno";
            ddlCallstatus.DataBind();
            ddlCallstatus.Items.Insert(0, new ListItem("Select Status", ""));

            
        }

        /// <summary>
        /// Flat row type shared by all three grids. Every column is kept as text, which is why the
        /// filters can use string Contains and equality directly.
        /// </summary>
        public class Records
        {
            public string srno { get; set; }
            public string EMSreferencenumber { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Mobile { get; set; }
            public string Telephone { get; set; }
            public string Email { get; set; }
            public string AppointmentDate { get; set; }
            public string Status { get; set; }
            public string Username { get; set; }
            public string CallBackDate { get; set; }
            public string Lastdatechecked { get; set; }
        }

        /// <summary>
        /// The link's CommandArgument carries the row's srno, which is passed to default.aspx. The
        /// empty catch does not stop the redirect: the ThreadAbortException that Response.Redirect
        /// raises is rethrown automatically at the end of the catch block. A command source that is
        /// not a LinkButton is swallowed and the page just re-renders.
        /// </summary>
        protected void GVLISTTOCALL_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "srno")
                {
                    string srno = ((LinkButton)e.CommandSource).CommandArgument;
                    Response.Redirect("default.aspx?srno=" + srno);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The only path to filldata, so all three grids stay empty until Search is pressed.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            filldata();
        }

        /// <summary>
        /// Follow-up rows open FOLLOWUP.aspx with the srno taken from the clicked link.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "srno")
                {
                    string srno = ((LinkButton)e.CommandSource).CommandArgument;
                    Response.Redirect("FOLLOWUP.aspx?srno=" + srno);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Lost-lead rows open Lostleads.aspx with the srno taken from the clicked link.
        /// </summary>
        protected void GridView2_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "srno")
                {
                    string srno = ((LinkButton)e.CommandSource).CommandArgument;
                    Response.Redirect("Lostleads.aspx?srno=" + srno);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
