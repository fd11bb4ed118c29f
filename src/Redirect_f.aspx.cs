/*
 * Looks up the newest t_followup row whose mobile ends in the same nine characters as the ANI
 * query value. It puts that row's name into Label2 and its brand and line into Label3, and leaves
 * both labels untouched when nothing matches.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LANRERIA
{
    public partial class Redirect_f : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label3;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ToString());

        protected void Page_Load(object sender, EventArgs e)
        {
            string ani = "";
            if (Request.QueryString["ANI"] != null)
            {
                ani = Request.QueryString["ANI"].ToString();
            }

            // Only the last nine characters are compared, so mobile 0612345678 and ANI
            // +33612345678 both reduce to 612345678 and match. Of several matches, the highest
            // srno wins.
            string query = "SELECT top 1 * FROM  dbo.t_followup where right(mobile,9) =right(@ani,9)  order by srno desc";
            var sda = new System.Data.SqlClient.SqlDataAdapter(query, conn);
            sda.SelectCommand.Parameters.AddWithValue("@ani", ani);
            System.Data.DataTable dt = new System.Data.DataTable();
            sda.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                Label2.Text = dt.Rows[0]["FirstName"].ToString() + " " + dt.Rows[0]["LastName"].ToString();
                Label3.Text = dt.Rows[0]["Brand"].ToString() + " " + dt.Rows[0]["Line"].ToString();
        }
        }
    }
}
