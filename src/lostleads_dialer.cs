/*
 * Loads the newest lost-lead record whose mobile number matches the caller number in the query
 * string, marks it locked, shows it with its audit history, and saves the agent's edits through a
 * stored procedure. Page_Load finds the agent's user id, either from a login key looked up in
 * t_user or from the session, and redirects to login.aspx when that id is not the session user. It
 * then requires the caller number and, on the first request only, fills the drop-downs before
 * loading the record. filldata keeps the loaded call status in Session["Callstatus"], and
 * btnSubmit_Click refuses to save until the agent picks a different status.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

namespace LANRERIA
{

    public class lostleads_dialer : System.Web.UI.Page
    {
        /// <summary>
        /// Control fields are bound by ID to the controls declared in the page markup; the
        /// code-behind only reads and writes them.
        /// </summary>
        protected Label lblsrnohead;
        protected TextBox txtsrno;
        protected HiddenField HiddenField1;
        protected Label Label21;
        protected TextBox txtenquirytype;
        protected Label Label24;
        protected TextBox txtleadsource;
        protected Label Label27;
        protected TextBox txtemcreferencenumber;
        protected GridView gvAudit;
        protected GridView gvfollowupaudit;
        protected Label Label9;
        protected TextBox txtsal;
        protected TextBox txtfirstname;
        protected Label Label22;
        protected TextBox txtLastname;
        protected Label Label10;
        protected TextBox txtMob;
        protected Label Label12;
        protected TextBox txtTelephone;
        protected Label Label13;
        protected TextBox txtEmail;
        protected Label Label29;
        protected DropDownList rblNameConfirmed;
        protected Label Label2;
        protected DropDownList ddlCountry;
        protected Label Label31;
        protected TextBox txtcustcomments;
        protected Label Label3;
        protected TextBox txtDealer;
        protected Label Label4;
        protected TextBox txtBrand;
        protected Label Label5;
        protected TextBox txtLine;
        protected Label Label6;
        protected TextBox txtModel;
        protected Label Label7;
        protected DropDownList txtShwsercntr;
        protected Label Label17;
        protected DropDownList ddlcalstatus;
        protected HiddenField hdnstatus;
        protected Label Label18;
        protected TextBox txtClbDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender20;
        protected Label Label20;
        protected TextBox txtClbTime;
        protected Label Label16;
        protected TextBox txtlastdate;
        protected Label Label19;
        protected HtmlTextArea txtSummary;
        protected Button btnSubmit;
        protected Label lblError;
        protected Button dummybuton1;
        protected AjaxControlToolkit.ModalPopupExtender mpPopup;
        protected Panel PanelDiplay2;
        protected UpdatePanel UpdatePanel1;
        protected ImageButton btnClose1;
        protected Label Label38;
        protected Label lblMP;

        /// <summary>
        /// Read when the page object is constructed, on every request. If the "conString" entry is
        /// absent, the indexer returns null and this line throws before Page_Load runs.
        /// </summary>
        public string constring = System.Configuration.ConfigurationManager.ConnectionStrings["conString"].ConnectionString;

        string userid = "";

        string username = "";

        /// <summary>
        /// Caller number taken from the ANI query value; filldata matches it against stored mobile
        /// numbers.
        /// </summary>
        string mob = "";

        /// <summary>
        /// Identity is resolved first, then the caller number; data is loaded only on the first
        /// request, so postbacks keep what the agent typed.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A userLogin value takes priority over the session. Its NGUCC lookup yields
            // t_user.SRNO, and when no row matches, userid stays empty.
            if (Request.QueryString["userLogin"] != null)
            {

                using (SqlConnection conn = new SqlConnection(constring))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        username = Request.QueryString["userLogin"].ToString();

                        string str = "SELECT top 1 SRNO FROM  t_user where NGUCC=@NGUCC";
                        SqlDataAdapter sd = new SqlDataAdapter(str, conn);
                        sd.SelectCommand.Parameters.AddWithValue("@NGUCC", username);
                        DataTable ds = new DataTable();
                        sd.Fill(ds);
                        // The column is read as "SrNo" although the query selects SRNO; DataTable
                        // column lookup by name ignores case when there is no exact match.
                        if (ds.Rows.Count > 0)
                        {

                            userid = ds.Rows[0]["SrNo"].ToString();

                        }

                    }
                }

            }
            else if (Session["UserID"] != null)
            {
                userid = Session["UserID"].ToString();

            }

            else
            {
                // Every alert on this page uses the same type and key. Only the first one
                // registered in a request is sent to the browser, and later registrations are
                // ignored.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Error! Please use external CRM link and serach with mobile number.');", true);
            }

            // The dialer's login must be the logged-in agent's own.
            if (Session["UserID"] == null || userid != Session["UserID"].ToString())
            {
                // Response.Redirect(string) ends the response by throwing ThreadAbortException, so
                // the rest of Page_Load does not run for a mismatched or missing session user.
                Response.Redirect("login.aspx");
            }
            if (Request.QueryString["ANI"] != null)
            {

                mob = Request.QueryString["ANI"].ToString();

            }

            else
            {
                // Without a caller number there is nothing to look up, so the method returns
                // before any drop-down is filled or record is loaded.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Error! Please use external CRM link and serach with mobile number.');", true);
                return;
            }


            if (!IsPostBack)
            {
                // fillddl must run before filldata. filldata selects values in ddlcalstatus and
                // txtShwsercntr, and setting SelectedValue to a value missing from a bound list
                // throws ArgumentOutOfRangeException.
                clear();
                fillddl();
                filldata();

            }

        }

        /// <summary>
        /// Checks run in a fixed order: country, then the status value "49", then status unchanged
        /// since load, then a loaded record number. Only when all pass does it call
        /// sp_update_lostlead.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                if (ddlCountry.SelectedValue == "")
                {
                    lblError.Text = "Please select the proper country. ";
                    ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select the proper country.');", true);

                    return;
                }

                // When the chosen status value is "49", control goes to the else branch below,
                // which rejects the submit and focuses the status list.
                if (ddlcalstatus.SelectedValue != "49")
                {

                    // Session["Callstatus"] holds the status filldata loaded. Convert.ToString
                    // turns a missing entry into "", so with no loaded record this check passes.
                    string callstatus = Convert.ToString(Session["Callstatus"]);
                    // A submit that keeps the loaded status is rejected. For example, loaded "12"
                    // and still selected "12" stops here, while a change to "15" goes on to save.
                    if (ddlcalstatus.SelectedValue == callstatus)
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

                        // txtsrno is filled only when filldata found a record; an empty value
                        // means no lead was loaded, so nothing is saved.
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
                                // ListControl.SelectedValue returns an empty string rather than
                                // null when nothing is selected, so an unanswered list sends ""
                                // through this branch.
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
                            // Convert.ToInt32 throws FormatException when userid is empty or not
                            // numeric. The outer catch reports that as "NOT SUBMITTED!!!" with the
                            // message.
                            cmd.Parameters.Add("@userid", SqlDbType.NVarChar).Value = Convert.ToInt32(userid);
                            cmd.Parameters.Add("@description", SqlDbType.NVarChar).Value = txtSummary.Value;
                            cmd.Parameters.Add("@callbackdate", SqlDbType.NVarChar).Value = txtClbDate.Text;
                            // The callback time is sent only alongside a callback date. A time
                            // typed with an empty date is replaced by "", so the procedure never
                            // receives a time without a date.
                            if (txtClbDate.Text != "")
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = txtClbTime.Text;

                            }
                            else
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = "";

                            }
                            // The closes after this call are repeated, and each one is guarded by
                            // the Open state; the using block also disposes the connection on
                            // every exit path.
                            cmd.ExecuteNonQuery();
                            if (conn != null && conn.State == ConnectionState.Open)
                            {
                                conn.Close();
                            }

                            lblError.Text = "SUBMITTED!!! ";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('SUBMITTED');", true);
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
            catch (Exception ee)
            {
                lblError.Text = "NOT SUBMITTED!!! " + ee.Message;
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED!!! " + HttpUtility.JavaScriptStringEncode(ee.Message) + "');", true);

            }

        }

        /// <summary>
        /// Binds the status list to the category-3 rows of t_callstatus in srno order, with srno as
        /// value and the status name as text. It binds the showroom list with the name as both text
        /// and value and puts a "SELECT" item with value "" first.
        /// </summary>
        private void fillddl()
        {
            DataTable ds = new DataTable();
            DataTable ds2 = new DataTable();
            using (SqlConnection conn = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    // SqlDataAdapter.Fill opens and closes the connection itself when it is
                    // closed, so this method never calls Open.
                    SqlDataAdapter sd = new SqlDataAdapter(new SqlCommand("Select srno,callstatus from t_callstatus WHERE CATEGORY = 3  order by srno", conn));
                    sd.Fill(ds);
                    ddlcalstatus.DataSource = ds;
                    ddlcalstatus.DataTextField = "callstatus";
                    ddlcalstatus.DataValueField = "srno";
                    ddlcalstatus.DataBind();

                    SqlDataAdapter sd2 = new SqlDataAdapter(new SqlCommand("Select showroom from t_showroom order by showroom", conn));
                    sd2.Fill(ds2);
                    txtShwsercntr.DataSource = ds2;
                    txtShwsercntr.DataTextField = "showroom";
                    txtShwsercntr.DataValueField = "showroom";
                    txtShwsercntr.DataBind();
                    txtShwsercntr.Items.Insert(0, new ListItem("SELECT", ""));

                }
            }

        }

        /// <summary>
        /// Loads the lead for mob, marks it locked, fills the form, and binds two audit grids, all
        /// on one opened connection. Any exception is shown as an alert and in lblError instead of
        /// failing the page.
        /// </summary>
        private void filldata()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(constring))
                {

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        string query = "";
                        lblError.Text = "";
                        if (conn != null && conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }

                        // Only the last ten characters of each number are compared, so prefixes do
                        // not matter. For example, "+441234567890" and "01234567890" both reduce
                        // to "1234567890" and match; among several matches the highest srno wins.
                        query = "SELECT top 1 * FROM  dbo.t_lostleads where right(mobile,10) =right(@mob,10) order by srno desc";

                        SqlDataAdapter sd = new SqlDataAdapter(query, conn);
                        sd.SelectCommand.Parameters.AddWithValue("@mob", mob);
                        DataTable ds = new DataTable();
                        sd.Fill(ds);
                        if (ds.Rows.Count > 0)
                        {
                            string srno = ds.Rows[0]["SrNo"].ToString();
                            // The row is locked before the form is filled. If a later step throws,
                            // such as a stored status missing from the list, the record stays
                            // locked with the form only partly filled.
                            string str = "Update t_lostleads set Locked='Y' where Srno =@srno";
                            SqlCommand com1 = new SqlCommand(str, conn);
                            com1.Parameters.AddWithValue("@srno", srno);
                            com1.ExecuteNonQuery();

                            txtsrno.Text = ds.Rows[0]["SrNo"].ToString();
                            txtenquirytype.Text = ds.Rows[0]["Enquiry_Type"].ToString();
                            txtleadsource.Text = ds.Rows[0]["LeadSource"].ToString();
                            txtemcreferencenumber.Text = ds.Rows[0]["EMSreferencenumber"].ToString();
                            txtsal.Text = ds.Rows[0]["Title"].ToString();
                            txtfirstname.Text = ds.Rows[0]["FirstName"].ToString();
                            txtLastname.Text = ds.Rows[0]["LastName"].ToString();
                            txtMob.Text = ds.Rows[0]["Mobile"].ToString();
                            txtTelephone.Text = ds.Rows[0]["Telephone"].ToString();
                            txtEmail.Text = ds.Rows[0]["Email"].ToString();
                            // Empty stored values skip the selection so the lists keep their
                            // default item, and a non-empty value absent from the list still
                            // throws.
                            if (ds.Rows[0]["Country"].ToString() != "")
                            {
                                ddlCountry.SelectedValue = ds.Rows[0]["Country"].ToString();
                            }
                            if (ds.Rows[0]["isNameConfirmed"].ToString() != "")
                            {
                                rblNameConfirmed.SelectedValue = ds.Rows[0]["isNameConfirmed"].ToString().Trim();
                            }
                            txtDealer.Text = ds.Rows[0]["Dealer"].ToString();
                            txtBrand.Text = ds.Rows[0]["Brand"].ToString();
                            txtLine.Text = ds.Rows[0]["Line"].ToString();
                            txtModel.Text = ds.Rows[0]["Model"].ToString();
                            // The showroom is selected only when the list contains it; an unknown
                            // stored name leaves "SELECT" chosen rather than throwing.
                            if (txtShwsercntr.Items.FindByValue(ds.Rows[0]["Shrm_SvCtr"].ToString()) != null)
                            {
                                txtShwsercntr.SelectedValue = ds.Rows[0]["Shrm_SvCtr"].ToString();
                            }
                            txtlastdate.Text = ds.Rows[0]["lastdatechecked"].ToString();
                            txtClbDate.Text = ds.Rows[0]["callbackdate"].ToString();
                            txtClbTime.Text = ds.Rows[0]["callbacktime"].ToString();
                            // Unlike the showroom, the status is set without a lookup, so a stored
                            // status outside category 3 throws into the catch below.
                            ddlcalstatus.SelectedValue = ds.Rows[0]["callstatus"].ToString();
                            // Recorded so btnSubmit_Click can require a status change before
                            // saving.
                            Session["Callstatus"] = ds.Rows[0]["callstatus"].ToString();
                            txtSummary.Value = ds.Rows[0]["description"].ToString();

                            // Shows up to three entries from t_audit, newest first, for every
                            // t_data record sharing this lead's EMS reference. The <> '' test
                            // means a lead with an empty reference shows no rows here.
                            string query1 = " select top 3 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where "
                                          + " a.srno in (select srno from t_data where EMSreferencenumber = @ems and EMSreferencenumber <> '') order by a.lastdatechecked desc";

                            SqlDataAdapter sd1 = new SqlDataAdapter(query1, conn);
                            sd1.SelectCommand.Parameters.AddWithValue("@ems", ds.Rows[0]["EMSreferencenumber"].ToString());
                            DataSet ds1 = new DataSet();

                            sd1.Fill(ds1);
                            gvAudit.DataSource = ds1;
                            gvAudit.DataBind();

                            // Shows up to five entries from t_audit_lostlead for this lead only,
                            // newest first. The inner joins drop audit rows whose status or agent
                            // has no match.
                            string query2 = "select top 5 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit_lostlead as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where a.srno = @srno order by a.lastdatechecked desc";
                            SqlDataAdapter sd2 = new SqlDataAdapter(query2, conn);
                            sd2.SelectCommand.Parameters.AddWithValue("@srno", srno);
                            DataSet ds2 = new DataSet();
                            sd2.Fill(ds2);
                            gvfollowupaudit.DataSource = ds2;
                            gvfollowupaudit.DataBind();
                        }
                        else
                        {
                            // No matching lead leaves the form empty and txtsrno blank, which
                            // later makes a submit report NOT SUBMITTED.
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please use external Data');", true);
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
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                lblError.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs before the lists are filled, so it only resets the name-confirmed selection on the
        /// first request.
        /// </summary>
        private void clear()
        {
            rblNameConfirmed.SelectedValue = "";
        }
    }
}
