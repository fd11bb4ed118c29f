/*
 * Lets a signed-in agent work one lost lead: load it, lock it, edit it and submit a new call
 * status. On the first request, fillddl binds the call status and showroom lists before filldata
 * chooses a lead and selects values in those lists. The lead is either the srno from the query
 * string or the agent's earliest-appointment lead with the status given in "ad". Session carries
 * UserID and type from login, and Callstatus from filldata, which the submit handler uses to
 * demand a changed status. Submission calls sp_update_lostlead and returns to AgentBucket.
 * Changing the status list reloads the substatus list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LANRERIA
{
    public partial class Lostleads : System.Web.UI.Page
    {
        public string constring = System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        /// <summary>
        /// Empty until Page_Load copies Session["UserID"] on each request; the submit handler
        /// converts it to int.
        /// </summary>
        private string userid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a login session the user is sent to the login page; Response.Redirect ends
            // the request, so nothing below runs.
            if (Session["UserID"] != null)
            {
                userid = Session["UserID"].ToString();
            }
            else
            {
                Response.Redirect("login.aspx");
            }

            // fillddl must run before filldata, because filldata selects call status and showroom
            // values that exist only after the lists are bound.
            if (!IsPostBack)
            {
                clear();
                fillddl();
                filldata();

            }
        }

        /// <summary>
        /// Checks run in order (country chosen, status not "49", status changed from the loaded
        /// one, lead loaded); each failure shows a label and an alert and writes nothing.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {

                // An empty value means no country was chosen.
                if (ddlCountry.SelectedValue == "")
                {
                    lblError.Text = "Please select the proper country. ";
                    ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select the proper country.');", true);
                    return;
                }
                // Selecting the value "49" goes to the else branch, which asks the user to pick
                // another status.
                if (ddlcalstatus.SelectedValue != "49")
                {
                    // Session["Callstatus"] holds the status filldata loaded; Convert.ToString
                    // turns a missing value into "", so with no stored status any non-empty
                    // selection passes this check.
                    string oldcs = Convert.ToString(Session["Callstatus"]);
                    if (ddlcalstatus.SelectedValue == oldcs)
                    {
                        lblError.Text = "Please change the callstatus";
                        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please change the callstatus');", true);
                        return;
                    }
                    using (SqlConnection conn = new SqlConnection(constring))
                    {
                        if (conn != null && conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }
                        // txtsrno is filled only when filldata found a lead, so an empty box means
                        // there is nothing to update.
                        if (txtsrno.Text != "")
                        {
                            SqlCommand cmd = new SqlCommand("sp_update_lostlead", conn);
                            cmd.CommandType = CommandType.StoredProcedure;

                            cmd.Parameters.Add("@srno", SqlDbType.NVarChar).Value = txtsrno.Text;
                            cmd.Parameters.Add("@Title", SqlDbType.NVarChar).Value = txtsal.Text;
                            cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = txtfirstname.Text;
                            cmd.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = txtLastname.Text;
                            cmd.Parameters.Add("@Mobile", SqlDbType.NVarChar).Value = txtMob.Text;
                            cmd.Parameters.Add("@Telephone", SqlDbType.NVarChar).Value = txtTelephone.Text;
                            cmd.Parameters.Add("@Email", SqlDbType.NVarChar).Value = txtEmail.Text;
                            cmd.Parameters.Add("@Country", SqlDbType.NVarChar).Value = ddlCountry.SelectedValue;
                            if (rblNameConfirmed.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = rblNameConfirmed.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = "";
                            }
                            cmd.Parameters.Add("@custcomments", SqlDbType.NVarChar).Value = txtcustcomments.Text.Trim();
                            cmd.Parameters.Add("@Shrm_SvCtr", SqlDbType.NVarChar).Value = txtShwsercntr.SelectedValue;
                            cmd.Parameters.Add("@Dealer", SqlDbType.NVarChar).Value = txtDealer.Text;
                            cmd.Parameters.Add("@Brand", SqlDbType.NVarChar).Value = txtBrand.Text;
                            cmd.Parameters.Add("@Line", SqlDbType.NVarChar).Value = txtLine.Text;
                            cmd.Parameters.Add("@Model", SqlDbType.NVarChar).Value = txtModel.Text;
                            cmd.Parameters.Add("@callstatus", SqlDbType.NVarChar).Value = ddlcalstatus.SelectedValue;
                            // An empty or non-numeric userid makes Convert.ToInt32 throw; the
                            // catch below then reports NOT SUBMITTED with that message.
                            cmd.Parameters.Add("@userid", SqlDbType.NVarChar).Value = Convert.ToInt32(userid);
                            // txtSummary is an HTML textarea, so its text is read through Value
                            // rather than Text.
                            cmd.Parameters.Add("@description", SqlDbType.NVarChar).Value = txtSummary.Value;

                            cmd.Parameters.Add("@callbackdate", SqlDbType.NVarChar).Value = txtClbDate.Text;
                            cmd.Parameters.Add("@substatus", SqlDbType.NVarChar).Value = ddlSubStatus.SelectedValue;
                            // The callback time is sent only together with a date: date "" and
                            // time "10:30" sends "" for both.
                            if (txtClbDate.Text != "")
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = txtClbTime.Text;
                            }
                            else
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = "";
                            }

                            cmd.ExecuteNonQuery();
                            if (conn != null && conn.State == ConnectionState.Open)
                            {
                                conn.Close();
                            }
                            lblError.Text = "SUBMITTED!!! ";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('SUBMITTED');", true);
                            clear();
                            // Returns to the agent's bucket with the user id, the status the lead
                            // had when loaded, Session["col"] and t=LostLead.
                            Response.Redirect("Agentbucket.aspx?U=" + userid + "&cs=" + Session["Callstatus"] + "&Col=" + Session["col"] + "&t=LostLead");
                            if (conn != null && conn.State == ConnectionState.Open)
                            {
                                conn.Close();
                            }
                        }
                        else
                        {
                            lblError.Text = "NOT SUBMITTED. PLEASE TRY AGAIN ";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED. PLEASE TRY AGAIN');", true);
                        }
                        if (conn != null && conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
                else
                {
                    lblError.Text = "Please change the callstatus from Not Called";
                    ddlcalstatus.Focus();
                    ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please change the callstatus from Not Called');", true);
                }
            }
            catch (Exception ex)
            {
                lblError.Text = "NOT SUBMITTED!!! " + ex.Message;
                // JavaScriptStringEncode escapes quotes and line breaks so the message cannot end
                // the alert's string literal early.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED!!! " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
        }



        /// <summary>
        /// SqlDataAdapter.Fill opens and closes the connection itself, so no explicit Open is
        /// needed here.
        /// </summary>
        private void fillddl()
        {
            DataTable callstatus = new DataTable();
            DataTable showroom = new DataTable();

            using (SqlConnection conn = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    // Only statuses in category 3, ordered by srno; the list shows the name and
                    // posts the srno as its value.
                    SqlDataAdapter sda1 = new SqlDataAdapter(new SqlCommand("Select srno,callstatus from t_callstatus WHERE CATEGORY = 3  order by srno", conn));
                    sda1.Fill(callstatus);
                    ddlcalstatus.DataSource = callstatus;
                    ddlcalstatus.DataTextField = "callstatus";
                    ddlcalstatus.DataValueField = "srno";
                    ddlcalstatus.DataBind();

                    // Showroom text and value are the same string, so the stored Shrm_SvCtr text
                    // can be selected directly.
                    SqlDataAdapter sda2 = new SqlDataAdapter(new SqlCommand("Select showroom from t_showroom order by showroom", conn));
                    sda2.Fill(showroom);
                    txtShwsercntr.DataSource = showroom;
                    txtShwsercntr.DataTextField = "showroom";
                    txtShwsercntr.DataValueField = "showroom";
                    txtShwsercntr.DataBind();
                    // The placeholder at index 0 posts "", and is selected by default when no
                    // stored showroom matches.
                    txtShwsercntr.Items.Insert(0, new ListItem("SELECT", ""));
                }
            }
        }
        private void filldata()
        {
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(constring))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        string sql = "";
                        bool bySrno = false;
                        lblError.Text = "";
                        if (conn != null && conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }
                        // A srno in the query string opens that exact lead, but only if it belongs
                        // to the current user or the session type is 'admin'.
                        if (Request.QueryString["srno"] != null && !string.IsNullOrEmpty(Request.QueryString["srno"]))
                        {
                            sql = "SELECT top 1 * FROM  t_lostleads where srno=@srno and (userid=@userid or @type='admin')";
                            bySrno = true;
                        }
                        else
                        {
                            // Otherwise the current user's lead with status "ad" and the earliest
                            // appointmentdate is taken; if "ad" is absent, DBNull is bound,
                            // callstatus = NULL is never true, and no row comes back.
                            sql = "SELECT top 1 * FROM  t_lostleads where   userid =@userid and  callstatus=@callstatus  order by appointmentdate";
                        }
                        SqlDataAdapter da = new SqlDataAdapter(sql, conn);
                        if (bySrno)
                        {
                            da.SelectCommand.Parameters.AddWithValue("@srno", Request.QueryString["srno"]);
                            da.SelectCommand.Parameters.AddWithValue("@userid", userid);
                            da.SelectCommand.Parameters.AddWithValue("@type", Convert.ToString(Session["type"]));
                        }
                        else
                        {
                            da.SelectCommand.Parameters.AddWithValue("@userid", userid);
                            da.SelectCommand.Parameters.AddWithValue("@callstatus", (object)Request.QueryString["ad"] ?? DBNull.Value);
                        }
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        if (dt.Rows.Count > 0)
                        {
                            // The chosen lead is marked Locked='Y' before it is shown, on the same
                            // open connection.
                            string srno = dt.Rows[0]["SrNo"].ToString();
                            string sqlup = "Update t_lostleads set Locked='Y' where Srno =@srno";
                            SqlCommand cmd1 = new SqlCommand(sqlup, conn);
                            cmd1.Parameters.AddWithValue("@srno", srno);
                            cmd1.ExecuteNonQuery();
                            txtsrno.Text = dt.Rows[0]["SrNo"].ToString();
                            txtenquirytype.Text = dt.Rows[0]["Enquiry_Type"].ToString();
                            txtleadsource.Text = dt.Rows[0]["LeadSource"].ToString();
                            hypURL.Text = dt.Rows[0]["EMSreferencenumber"].ToString();
                            hypURL.NavigateUrl = "https://crm.example/lightning/r/Lead/" + hypURL.Text + "/view";
                            txtsal.Text = dt.Rows[0]["Title"].ToString();
                            txtfirstname.Text = dt.Rows[0]["FirstName"].ToString();
                            txtLastname.Text = dt.Rows[0]["LastName"].ToString();
                            txtMob.Text = dt.Rows[0]["Mobile"].ToString();
                            txtTelephone.Text = dt.Rows[0]["Telephone"].ToString();
                            txtEmail.Text = dt.Rows[0]["Email"].ToString();
                            // An empty stored country leaves the list's default selection in
                            // place.
                            if (dt.Rows[0]["Country"].ToString() != "")
                            {
                                ddlCountry.SelectedValue = dt.Rows[0]["Country"].ToString();
                            }
                            if (dt.Rows[0]["isNameConfirmed"].ToString() != "")
                            {
                                // Trimmed so that stored padding does not stop the value from
                                // matching a list item.
                                rblNameConfirmed.SelectedValue = dt.Rows[0]["isNameConfirmed"].ToString().Trim();
                            }
                            txtDealer.Text = dt.Rows[0]["Dealer"].ToString();
                            txtBrand.Text = dt.Rows[0]["Brand"].ToString();
                            txtLine.Text = dt.Rows[0]["Line"].ToString();
                            txtModel.Text = dt.Rows[0]["Model"].ToString();
                            // The showroom is selected only if it exists in the bound list;
                            // otherwise the "SELECT" placeholder stays.
                            if (txtShwsercntr.Items.FindByValue(dt.Rows[0]["Shrm_SvCtr"].ToString()) != null)
                            {
                                txtShwsercntr.SelectedValue = dt.Rows[0]["Shrm_SvCtr"].ToString();
                            }
                            txtlastdate.Text = dt.Rows[0]["lastdatechecked"].ToString();
                            txtClbDate.Text = dt.Rows[0]["callbackdate"].ToString();
                            txtClbTime.Text = dt.Rows[0]["callbacktime"].ToString();
                            // The stored status is both preselected and saved to Session, where
                            // the submit handler compares it with the new choice.
                            ddlcalstatus.SelectedValue = dt.Rows[0]["callstatus"].ToString();
                            Session["Callstatus"] = dt.Rows[0]["callstatus"].ToString();
                            txtSummary.Value = dt.Rows[0]["description"].ToString();

                            // Up to three of the newest t_audit entries, across all t_data rows
                            // that share this lead's reference number; an empty reference matches
                            // none because of the <> '' filter.
                            string sqlleads = "select top 3 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where  a.srno in (select srno from t_data where EMSreferencenumber = @EMSreferencenumber and EMSreferencenumber <> '') order by a.lastdatechecked desc";
                            SqlDataAdapter da1 = new SqlDataAdapter(sqlleads, conn);
                            da1.SelectCommand.Parameters.AddWithValue("@EMSreferencenumber", dt.Rows[0]["EMSreferencenumber"].ToString());
                            DataSet ds = new DataSet();
                            da1.Fill(ds);
                            gvAudit.DataSource = ds;
                            gvAudit.DataBind();

                            // Up to three of the newest follow-up entries recorded in
                            // t_audit_lostlead for this lead's srno.
                            string sqlfollowup = "select top 3 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit_lostlead as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where a.srno = @srno order by a.lastdatechecked desc";
                            SqlDataAdapter da2 = new SqlDataAdapter(sqlfollowup, conn);
                            da2.SelectCommand.Parameters.AddWithValue("@srno", srno);
                            DataSet ds2 = new DataSet();
                            da2.Fill(ds2);
                            gvfollowupaudit.DataSource = ds2;
                            gvfollowupaudit.DataBind();
                        }
                        else
                        {
                            // With no lead to show, an alert is raised and a meta refresh sends
                            // the browser to Login.aspx after 5 seconds.
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('No Data.You will now be redirected in 3 seconds');", true);
                            HtmlMeta meta = new HtmlMeta();
                            meta.HttpEquiv = "Refresh";
                            meta.Content = "5;url=Login.aspx";
                            this.Page.Controls.Add(meta);
                        }
                        if (conn != null && conn.State == ConnectionState.Closed)
                        {
                            conn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is encoded once for the JavaScript literal and once for HTML display
                // in the label.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                lblError.Text = HttpUtility.HtmlEncode(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the first request before filldata, so a stored isNameConfirmed value replaces
        /// this blank selection.
        /// </summary>
        private void clear()
        {
            rblNameConfirmed.SelectedValue = "";
        }

        /// <summary>
        /// Reloads ddlSubStatus with the substatuses whose status equals the chosen call status
        /// srno, adding a "SELECT" placeholder posting ""; an unmatched status leaves only the
        /// placeholder.
        /// </summary>
        protected void ddlcalstatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            string calstatus = ddlcalstatus.SelectedValue.ToString();
            DataTable substatus = new DataTable();
            using (SqlConnection conn = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    SqlDataAdapter sda1 = new SqlDataAdapter(new SqlCommand("SELECT [substatus] FROM [LANRERIA].[dbo].[t_Substatus] where status=@status", conn));
                    sda1.SelectCommand.Parameters.AddWithValue("@status", calstatus);
                    sda1.Fill(substatus);
                    ddlSubStatus.DataSource = substatus;
                    ddlSubStatus.DataTextField = "substatus";
                    ddlSubStatus.DataValueField = "substatus";
                    ddlSubStatus.DataBind();
                    ddlSubStatus.Items.Insert(0, new ListItem("SELECT", ""));
                }
            }
        }
    }
}
