/*
 * Checks a user name and password against active rows of t_user and sends the user to a landing
 * page that depends on their role. A parameterized query matches the user name, the password and
 * IsActive = 'Y'. On a match, the row's srno, fullname and type are stored in Session for later
 * pages. Admins go to ReportBucket and everyone else goes to AgentBucket, with srno passed as
 * query value U. Validation and database errors are shown in lblError in red.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
namespace LANRERIA
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Read from the "conString" entry when the page object is built; if that entry is absent,
        /// the indexer returns null and page construction fails.
        /// </summary>
        public string constring = System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request; on postbacks the posted values are kept so the click
            // handler can read them.
            if (!IsPostBack)
            {
                txtusrName.Text = "";
                txtPwd.Text = "";
                lblError.Text = "";
            }

        }
        
        
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // Both fields must be non-empty, but only "" is rejected, so a value of spaces
                // passes through to the query.
                if (txtusrName.Text != "" && txtPwd.Text != "")
                {
                    String usrName = txtusrName.Text;
                    String password = txtPwd.Text;
                    
                    using (SqlConnection conn = new SqlConnection(constring))
                    {
                        using (SqlCommand cmd = new SqlCommand())
                        {
                            cmd.CommandType = CommandType.Text;
                            // Inactive accounts match nothing and so get the same mismatch message
                            // as a wrong password.
                            cmd.CommandText = "select * from t_user where   UserName=@UserName and Password =@Password and IsActive = 'Y'";
                            cmd.Parameters.AddWithValue("@UserName", usrName);
                            cmd.Parameters.AddWithValue("@Password", password);
                            conn.Open();
                            cmd.Connection = conn;
                            DataTable dt = new DataTable();
                            SqlDataAdapter sda = new SqlDataAdapter(cmd);
                            sda.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                // Response.Redirect ends the request during the first iteration,
                                // so if several rows match, the first row's values decide the
                                // session and the target page.
                                foreach (DataRow dr in dt.Rows)
                                {
                                    Session["UserID"] = dr["srno"].ToString();
                                    Session["Agent"] = dr["fullname"].ToString();
                                    Session["type"] = dr["type"].ToString();

                                    // Exact, case-sensitive comparison: any type other than
                                    // "admin", including "Admin", leads to AgentBucket.
                                    if ((Session["type"].ToString()) == "admin")
                                    {
                                        Response.Redirect("~/ReportBucket.aspx?U=" + dr["srno"].ToString());
                                    }
                                    else
                                    {
                                        Response.Redirect("~/AgentBucket.aspx?U=" + dr["srno"].ToString());
                                    }
                                }
                            }
                            else
                            {
                                lblError.Text = "UserName or password missmatch.";
                                lblError.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                    }
                }
                else
                {
                    lblError.Text = "Please fill all fields";
                    lblError.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed connection, shows the raw exception message to
                // the user.
                lblError.Text = ex.Message;
                lblError.ForeColor = System.Drawing.Color.Red;
            }
        }
    }
}
