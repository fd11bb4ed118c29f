/*
 * Shows a signed-in agent three grids of lead counts per call status, one each from the tables
 * t_data, t_followup and t_lostleads. Page_Load takes the user ID from session state, or sends a
 * visitor without one to login.aspx. On the first request only, it calls filldata, which runs
 * bucket once per table over one shared connection and binds each result to its grid. Any
 * exception stops the remaining queries and shows its message in lblError.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LANRERIA
{
    public partial class AgentBucket : System.Web.UI.Page
    {
        public string constring = ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        string userid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserID"] != null)
                userid = Session["UserID"].ToString();
            else
                Response.Redirect("login.aspx");

            if (!IsPostBack)
            {
                filldata();
            }
        }
        private void filldata()
        {
            try
            {
                // The connection is never opened here, because SqlDataAdapter.Fill opens a closed
                // connection for each query and closes it again.
                using (SqlConnection con = new SqlConnection(constring))
                {
                    gvPrequalify.DataSource = bucket("t_data", con);
                    gvPrequalify.DataBind();
                    gvFollowup.DataSource = bucket("t_followup", con);
                    gvFollowup.DataBind();
                    gvLostleads.DataSource = bucket("t_lostleads", con);
                    gvLostleads.DataBind();
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }
        // The agent's leads in one table, counted per call status.
        private DataTable bucket(string table, SqlConnection con)
        {
            // The table name is joined into the query text because SQL parameters cannot name a
            // table; only the user ID is passed as a parameter.
            string query = "select a.userid, b.srno, b.callstatus, count(a.srno) as Leads from " + table + " as a INNER JOIN t_callstatus as b on a.callstatus = b.srno where a.userid = @userid group by a.userid, b.srno, b.callstatus order by b.srno";
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.AddWithValue("@userid", userid);
            SqlDataAdapter sda = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            sda.Fill(dt);
            return dt;
        }
    }
}
