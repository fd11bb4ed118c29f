/*
 * Runs a lead-calling form for a signed-in agent. On first load it fills the lookup lists, then
 * loads one t_data record: either the one named by srno in the query string, or the first one with
 * call status ad. It marks that record Locked='Y', shows its fields, and lists up to ten audit
 * rows that share the mobile number's last ten characters. On submit it checks the entries against
 * rules that depend on the new call status, works out a qualified flag, saves every field through
 * the sp_Update stored procedure and redirects to Agentbucket.aspx. Session["Callstatus"] carries
 * the status the record was loaded with from load to submit, and fillddl must run before filldata
 * because filldata selects items in the lists fillddl binds.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace LANRERIA
{
    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// Read from the conString entry in configuration each time a page instance is built. Every
        /// method opens its own connection from it and disposes it before returning.
        /// </summary>
        public string constring = ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        string userid = "";
        /// <summary>
        /// Runs on every request, so the session check also guards the submit and brand-change
        /// postbacks. Response.Redirect ends the response, so a user with no UserID in the session
        /// never reaches the data code.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserID"] != null)
                userid = Session["UserID"].ToString();
            else
                Response.Redirect("login.aspx");

            // Loading happens only on the first GET. On a postback the controls keep the agent's
            // edits from view state, and loading again would overwrite them and lock another
            // record.
            if (!IsPostBack)
            {
                // Clears the radio lists before filldata sets any stored answers on them.
                clear();
                fillddl();
                filldata();
              
            }
        }
        /// <summary>
        /// Binds the call status, showroom, brand and non-qualified-reason lists. Each query goes
        /// through SqlDataAdapter.Fill, which opens the closed connection for that query and closes
        /// it again, so the connection is never opened here.
        /// </summary>
        private void fillddl()
        {
            DataTable dt = new DataTable();
            DataTable tblSR = new DataTable();
            DataTable dtbrand = new DataTable();
            DataTable dtdealer = new DataTable();
            DataTable dtNQ = new DataTable();
            using (SqlConnection con = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    // Only CATEGORY 1 statuses are offered, and no placeholder is added. The first
                    // status by srno shows as selected until filldata sets the record's own
                    // status.
                    SqlCommand cmdcst = new SqlCommand("Select srno,callstatus from t_callstatus WHERE CATEGORY = 1 order by srno", con);
                    SqlDataAdapter sdacst = new SqlDataAdapter(cmdcst);
                    sdacst.Fill(dt);
                    ddlcalstatus.DataSource = dt;
                    ddlcalstatus.DataTextField = "callstatus";
                    ddlcalstatus.DataValueField = "srno";
                    ddlcalstatus.DataBind();

                    // Starts with every showroom. filldata rebinds this list to the record's
                    // country when the record has one.
                    SqlCommand cmdSR = new SqlCommand("Select showroom from t_showroom order by showroom", con);
                    SqlDataAdapter adpSR = new SqlDataAdapter(cmdSR);
                    adpSR.Fill(tblSR);
                    txtShwsercntr.DataSource = tblSR;
                    txtShwsercntr.DataTextField = "showroom";
                    txtShwsercntr.DataValueField = "showroom";
                    txtShwsercntr.DataBind();
                    // The placeholder has the value "". The submit checks compare SelectedValue
                    // with "" to tell that nothing was chosen.
                    txtShwsercntr.Items.Insert(0, new ListItem("SELECT", ""));

                    SqlCommand cmdbrand = new SqlCommand("Select srno,brand from brands order by brand", con);
                    SqlDataAdapter sdabrand = new SqlDataAdapter(cmdbrand);
                    sdabrand.Fill(dtbrand);
                    ddlbrands.DataSource = dtbrand;
                    ddlbrands.DataTextField = "brand";
                    // The value is the brand's srno and the text is its name. The line lookup
                    // sends the srno as @brand, while sp_Update is sent the name.
                    ddlbrands.DataValueField = "srno";
                    ddlbrands.DataBind();
                    ddlbrands.Items.Insert(0, new ListItem("SELECT", ""));

                    // The text and value are both the status, so filldata can match the stored
                    // nonQualifiedReason by value.
                    SqlCommand cmdNQ = new SqlCommand("Select status from nonqualified order by status", con);
                    SqlDataAdapter sdaNQ = new SqlDataAdapter(cmdNQ);
                    sdaNQ.Fill(dtNQ);

                    ddlNonQualified.DataSource = dtNQ;
                    ddlNonQualified.DataTextField = "status";
                    ddlNonQualified.DataValueField = "status";
                    ddlNonQualified.DataBind();
                    ddlNonQualified.Items.Insert(0, new ListItem("SELECT", ""));
                }
            }
        }
        /// <summary>
        /// Chooses a query from the query string, reads at most one row, locks it, copies its
        /// columns into the controls and binds the audit grid. Any exception is shown to the user
        /// as an alert and in lblError.
        /// </summary>
        private void filldata()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(constring))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        string sqlQuery = "";
                        lblError.Text = "";
                        // The connection is opened here because the lock update below runs through
                        // ExecuteNonQuery, which needs an open connection; Fill does not.
                        if (con != null && con.State == (System.Data.ConnectionState.Closed))
                        {
                            con.Open();
                        }
                        // There are three modes. With srno, only that record is loaded, and only
                        // when it belongs to this user or the session type is admin. With ad =
                        // "5", the first unlocked record with that status is loaded, whoever owns
                        // it. With any other ad, the first of this user's own records with that
                        // status is loaded. For example, ?ad=7 loads this user's first record with
                        // callstatus 7.
                        if (Request.QueryString["srno"] != null && !string.IsNullOrEmpty(Request.QueryString["srno"]))
                        {
                            sqlQuery = "SELECT top 1 * FROM  t_data where srno=@srno and (userid=@userid or @type='admin')";
                        }
                        else
                        {
                            if (Request.QueryString["ad"] == "5")
                            {
                                // isnull treats a missing Locked value as unlocked. Because the
                                // chosen row is locked right after it is read, the next agent to
                                // load this page gets a different row.
                                sqlQuery = "SELECT top 1 * FROM  dbo.t_data where  callstatus=@ad and isnull(Locked,'N') <> 'Y'";
                            }
                            else
                            {
                                sqlQuery = "SELECT top 1 * FROM  dbo.t_data where   userid =@userid and  callstatus=@ad";
                            }
                        }
                        SqlCommand cmdData = new SqlCommand(sqlQuery, con);
                        // All four parameters are added whichever query was chosen. A missing
                        // query string value becomes DBNull, so with no ad the comparison
                        // callstatus=NULL matches nothing and the No Data branch runs.
                        cmdData.Parameters.AddWithValue("@srno", (object)Request.QueryString["srno"] ?? DBNull.Value);
                        cmdData.Parameters.AddWithValue("@ad", (object)Request.QueryString["ad"] ?? DBNull.Value);
                        cmdData.Parameters.AddWithValue("@userid", (object)userid ?? DBNull.Value);
                        // A missing session type converts to "", so the admin test is false and
                        // only the user's own records match.
                        cmdData.Parameters.AddWithValue("@type", Convert.ToString(Session["type"]));
                        SqlDataAdapter adp = new SqlDataAdapter(cmdData);
                        DataTable dt = new DataTable();
                        adp.Fill(dt);
                        // TOP 1 means at most one row comes back; only row 0 is used.
                        if (dt.Rows.Count > 0)
                        {
                            string srno = dt.Rows[0]["SrNo"].ToString();
                            // The lock is set in every mode, including a direct srno link. Nothing
                            // in this class sets it back.
                            string query = "Update t_data set Locked='Y' where Srno =@srno";
                            SqlCommand cmdlocked = new SqlCommand(query, con);
                            cmdlocked.Parameters.AddWithValue("@srno", srno);
                            cmdlocked.ExecuteNonQuery();

                            txtsrno.Text = dt.Rows[0]["SrNo"].ToString();
                            txtenquirytype.Text = dt.Rows[0]["Enquiry_Type"].ToString();
                            txtleadsource.Text = dt.Rows[0]["LeadSource"].ToString();
                            hypURL.Text = dt.Rows[0]["EMSreferencenumber"].ToString();
                            // The link shows the reference number and points to that lead's view
                            // page in the CRM, built by putting the number into a fixed URL.
                            hypURL.NavigateUrl = "https://crm.example/lightning/r/Lead/" + hypURL.Text + "/view";
                            txtsal.Text = dt.Rows[0]["Title"].ToString();
                            txtfirstname.Text = dt.Rows[0]["FirstName"].ToString();
                            txtLastname.Text = dt.Rows[0]["LastName"].ToString();
                            txtPOBox.Text = dt.Rows[0]["POBox"].ToString();
                            txtAddress.Text = dt.Rows[0]["Address"].ToString();
                            txtCity.Text = dt.Rows[0]["City"].ToString();
                            txtMob.Text = dt.Rows[0]["Mobile"].ToString();
                            txtTelephone.Text = dt.Rows[0]["Telephone"].ToString();
                            txtAltNumber.Text = dt.Rows[0]["AltNumber"].ToString();
                            txtEmail.Text = dt.Rows[0]["Email"].ToString();
                            txtAltEmail.Text = dt.Rows[0]["AltEmail"].ToString();
                            // Adding the char ' ' joins the two values with a space, so brand A
                            // and line B show as "A B".
                            lblbrand.Text = dt.Rows[0]["Brand"].ToString() + ' ' + dt.Rows[0]["Line"].ToString() ;

                            // When the record has a country, the showroom list is rebound to that
                            // country's showrooms only, with the SELECT placeholder first again.
                            // The stored showroom is selected later only if it is in this shorter
                            // list.
                            if (dt.Rows[0]["Country"].ToString() != "")
                            {
                                // The stored country must be one of ddlCountry's values. If it is
                                // not, ASP.NET throws, the catch below reports it, and the fields
                                // after this one stay unfilled.
                                ddlCountry.SelectedValue = dt.Rows[0]["Country"].ToString();
                                DataTable tblSRS = new DataTable();
                                SqlCommand cmdSR = new SqlCommand("Select showroom from t_showroom where country = @country  order by showroom", con);
                                cmdSR.Parameters.AddWithValue("@country", dt.Rows[0]["Country"].ToString());
                                SqlDataAdapter adpSR = new SqlDataAdapter(cmdSR);
                                adpSR.Fill(tblSRS);
                                txtShwsercntr.DataSource = tblSRS;
                                txtShwsercntr.DataTextField = "showroom";
                                txtShwsercntr.DataValueField = "showroom";
                                txtShwsercntr.DataBind();
                                txtShwsercntr.Items.Insert(0, new ListItem("SELECT", ""));
                            }
                            if (dt.Rows[0]["isNameConfirmed"].ToString() != "")
                            {
                                // Stored answers are trimmed because a list item's value must
                                // match exactly; padded values such as "Yes  " would not match.
                                rblNameConfirmed.SelectedValue = dt.Rows[0]["isNameConfirmed"].ToString().Trim();
                            }
                            if (dt.Rows[0]["isgoodtimetotalk"].ToString() != "")
                            {
                                rblGoodTime.SelectedValue = dt.Rows[0]["isgoodtimetotalk"].ToString().Trim();
                            }
                            if (dt.Rows[0]["confirmbrandfortestdrive"].ToString() != "")
                            {
                                rbldidregistered.SelectedValue = dt.Rows[0]["confirmbrandfortestdrive"].ToString().Trim();
                            }
                            // The record stores the brand as text, so the match is by text and the
                            // selected value becomes that brand's srno. The handler is then called
                            // directly so the line list is filled before the stored line is looked
                            // up just below.
                            if (ddlbrands.Items.FindByText(dt.Rows[0]["Brand"].ToString().Trim()) != null)
                            {
                                ddlbrands.SelectedValue = ddlbrands.Items.FindByText(dt.Rows[0]["Brand"].ToString().Trim()).Value;
                                ddlbrands_SelectedIndexChanged(ddlbrands, EventArgs.Empty);
                            }
                            // Depends on the brand handler having run above. If the brand was not
                            // found or has no such line, the line list stays at its placeholder.
                            if (ddlLine.Items.FindByValue(dt.Rows[0]["line"].ToString().Trim()) != null)
                            {
                                ddlLine.SelectedValue = dt.Rows[0]["line"].ToString().Trim();
                            }
                            // A stored reason that is not in the list leaves the placeholder
                            // selected rather than throwing.
                            if (ddlNonQualified.Items.FindByValue(dt.Rows[0]["nonQualifiedReason"].ToString().Trim()) != null)
                            {
                                ddlNonQualified.SelectedValue = dt.Rows[0]["nonQualifiedReason"].ToString().Trim();
                            }


                            txtDealer.Text = dt.Rows[0]["Dealer"].ToString();
                            txtModel.Text = dt.Rows[0]["Model"].ToString();
                            // Only selected when the stored showroom is among the items bound
                            // above, which are either all showrooms or just the country's.
                            if (txtShwsercntr.Items.FindByValue(dt.Rows[0]["Shrm_SvCtr"].ToString()) != null)
                            {
                                txtShwsercntr.SelectedValue = dt.Rows[0]["Shrm_SvCtr"].ToString();
                            }
                            txtEnquiry.Text = dt.Rows[0]["EnquiryDate"].ToString();
                            txtCampaignSource.Text = dt.Rows[0]["CampaignSource"].ToString();
                            txtcampaignMedium.Text = dt.Rows[0]["CampaignMedium"].ToString();
                            txtuserComment.Text = dt.Rows[0]["User_Comments"].ToString();
                            txtlastdate.Text = dt.Rows[0]["lastdatechecked"].ToString();
                            txtClbDate.Text = dt.Rows[0]["callbackdate"].ToString();
                            txtClbTime.Text = dt.Rows[0]["callbacktime"].ToString();
                            // The stored status must be one of the CATEGORY 1 values bound in
                            // fillddl. Any other value makes ASP.NET throw, and the catch reports
                            // it.
                            ddlcalstatus.SelectedValue = dt.Rows[0]["callstatus"].ToString();
                            // Keeps the status as it was loaded. btnSubmit makes the agent pick a
                            // different one, and the redirect passes it on as cs.
                            Session["Callstatus"] = dt.Rows[0]["callstatus"].ToString();
                            txtSummary.Value = dt.Rows[0]["description"].ToString();
                            if (dt.Rows[0]["top3"].ToString() != "")
                            {
                                rbl3things.SelectedValue = dt.Rows[0]["top3"].ToString().Trim();
                            }
                            if (dt.Rows[0]["driver"].ToString() != "")
                            {
                                rbldriving.SelectedValue = dt.Rows[0]["driver"].ToString().Trim();
                            }
                            if (dt.Rows[0]["purposeofnew"].ToString() != "")
                            {
                                rblPurpose.SelectedValue = dt.Rows[0]["purposeofnew"].ToString().Trim();
                            }
                            if (dt.Rows[0]["currentvehicle"].ToString() != "")
                            {
                                rblCurrent.SelectedValue = dt.Rows[0]["currentvehicle"].ToString().Trim();
                            }
                            txtDontlikecurrent.Text = dt.Rows[0]["dontincurrent"].ToString();
                            if (dt.Rows[0]["trading"].ToString() != "")
                            {
                                rbltrading.SelectedValue = dt.Rows[0]["trading"].ToString().Trim();
                            }
                            if (dt.Rows[0]["timeframe"].ToString() != "")
                            {
                                rbltimeframe.SelectedValue = dt.Rows[0]["timeframe"].ToString().Trim();
                            }
                            if (dt.Rows[0]["drivinglicense"].ToString() != "")
                            {
                                rbldrivinglicense.SelectedValue = dt.Rows[0]["drivinglicense"].ToString().Trim();
                            }
                            txtAppointmentdate.Text = dt.Rows[0]["appointmentdate"].ToString();
                            txtAppointmentTime.Text = dt.Rows[0]["appointmenttime"].ToString();

                            // Matches audit rows on the last ten characters of the mobile number,
                            // so "+441234567890" and "01234567890" both match on "1234567890".
                            // Rows are newest first, at most ten, and show the status name and the
                            // agent's full name.
                            string strcmd = "select top 10 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname from t_audit as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where right(a.mobile,10) = right(@mobile,10) order by a.lastdatechecked desc" ;
                            SqlCommand cmdAudit = new SqlCommand(strcmd, con);
                            cmdAudit.Parameters.AddWithValue("@mobile", txtMob.Text);
                            SqlDataAdapter daAudit = new SqlDataAdapter(cmdAudit);
                            DataSet dsAudit = new DataSet();
                            daAudit.Fill(dsAudit);
                            gvAudit.DataSource = dsAudit;
                            gvAudit.DataBind();
                        }
                        else
                        {
                            // When no row matches, an alert is shown and a Refresh meta tag sends
                            // the browser to Login.aspx after three seconds. Nothing is locked in
                            // this case.
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('No Data.You will now be redirected in 3 seconds');", true);
                            HtmlMeta meta = new HtmlMeta();
                            meta.HttpEquiv = "Refresh";
                            meta.Content = "3;url=Login.aspx";
                            this.Page.Controls.Add(meta);
                            this.Label1.Text = "You will now be redirected in 3 seconds";
                        }
                        if (con != null && con.State == (System.Data.ConnectionState.Closed))
                        {
                            con.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is escaped for JavaScript so quotes cannot break the alert, and
                // HTML-encoded for the label.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                lblError.Text = HttpUtility.HtmlEncode(ex.Message);
            }
        }
        /// <summary>
        /// Checks run in a fixed order and each failure returns after one alert. The save runs only
        /// when a record srno is on the form, and a successful save ends in a redirect.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                string Isqualified = "";
                // A country is required whatever call status is chosen.
                if (ddlCountry.SelectedValue == "")
                {
                    lblError.Text = "Please select the proper country. ";
                    ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select the proper country.');", true);
                    return;
                }

                // Status "5" is refused outright; the else branch at the end asks the agent to
                // change it. Every other status goes on to the checks and the save.
                if (ddlcalstatus.SelectedValue != "5")
                {
                    string callstatus = Convert.ToString(Session["Callstatus"]);
                    // The new status must differ from the one loaded. A record loaded with status
                    // 3 and submitted still as 3 is refused.
                    if (ddlcalstatus.SelectedValue == callstatus)
                    {
                        lblError.Text = "Please change the callstatus";
                        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please change the callstatus');", true);
                        return;
                    }
                    else
                    {
                        if (ddlbrands.SelectedValue == "")
                        {
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Vehicle brand');", true);
                            ddlbrands.Focus();
                            return;
                        }
                        if (ddlLine.SelectedValue == "")
                        {
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Vehicle Line.');", true);
                            ddlLine.Focus();
                            return;
                        }
                        // These six statuses set Isqualified to "NO" and need a non-qualified
                        // reason.
                        if (ddlcalstatus.SelectedValue == "13" || ddlcalstatus.SelectedValue == "20" || ddlcalstatus.SelectedValue == "21"
                            || ddlcalstatus.SelectedValue == "23" || ddlcalstatus.SelectedValue == "47" || ddlcalstatus.SelectedValue == "48")
                        {
                            Isqualified = "NO";
                            if (ddlNonQualified.SelectedValue == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select non qualified reason');", true);
                                ddlNonQualified.Focus();
                                return;
                            }
                        }
                        // These five statuses set Isqualified to "YES" and need a first name,
                        // showroom, city, mobile and email. A status in neither set leaves
                        // Isqualified as "" and skips these checks.
                        if (ddlcalstatus.SelectedValue == "3" || ddlcalstatus.SelectedValue == "22" || ddlcalstatus.SelectedValue == "24"
                             || ddlcalstatus.SelectedValue == "25" || ddlcalstatus.SelectedValue == "26")
                        {
                            Isqualified = "YES";
                            if (txtfirstname.Text == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Firstname');", true);
                                txtfirstname.Focus();
                                return;
                            }
                            if (txtShwsercntr.SelectedValue == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Showroom Location');", true);
                                txtShwsercntr.Focus();
                                return;
                            }
                            if (txtCity.Text == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the City');", true);
                                txtCity.Focus();
                                return;
                            }
                            if (txtMob.Text == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Mobile');", true);
                                txtMob.Focus();
                                return;
                            }
                            // A mobile number needs at least five characters: "1234" is refused
                            // and "12345" is accepted.
                            if (txtMob.Text.Length <= 4)
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Invalid mobile number');", true);
                                txtMob.Focus();
                                return;
                            }
                            if (txtEmail.Text == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please enter the Email');", true);
                                txtEmail.Focus();
                                return;
                            }
                        }

                        // Status 22 is also in the YES set, so it must pass all of those checks
                        // and have a test drive type as well.
                        if (ddlcalstatus.SelectedValue == "22")
                        {
                            if (ddltestdrivetype.SelectedValue == "")
                            {
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select the Test drive type.');", true);
                                ddltestdrivetype.Focus();
                                return;
                            }
                        }
                    }
                    using (SqlConnection con = new SqlConnection(constring))
                    {
                        if (con != null && (con.State == System.Data.ConnectionState.Closed))
                        {
                            con.Open();
                        }

                        // An empty srno means no record was loaded into the form, so nothing is
                        // saved and a retry message is shown.
                        if (txtsrno.Text != "")
                        {
                            SqlCommand cmd = new SqlCommand("sp_Update", con);
                            cmd.CommandType = CommandType.StoredProcedure;
                            // Every value goes to sp_Update as NVarChar, including the ones that
                            // are numbers.
                            cmd.Parameters.Add("@srno", SqlDbType.NVarChar).Value = txtsrno.Text;
                            cmd.Parameters.Add("@Title", SqlDbType.NVarChar).Value = txtsal.Text;
                            cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = txtfirstname.Text;
                            cmd.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = txtLastname.Text;
                            cmd.Parameters.Add("@POBox", SqlDbType.NVarChar).Value = txtPOBox.Text;
                            cmd.Parameters.Add("@Address", SqlDbType.NVarChar).Value = txtAddress.Text;
                            cmd.Parameters.Add("@City", SqlDbType.NVarChar).Value = txtCity.Text;
                            cmd.Parameters.Add("@Mobile", SqlDbType.NVarChar).Value = txtMob.Text;
                            cmd.Parameters.Add("@Telephone", SqlDbType.NVarChar).Value = txtTelephone.Text;
                            cmd.Parameters.Add("@AltNumber", SqlDbType.NVarChar).Value = txtAltNumber.Text;
                            cmd.Parameters.Add("@Email", SqlDbType.NVarChar).Value = txtEmail.Text;
                            cmd.Parameters.Add("@AltEmail", SqlDbType.NVarChar).Value = txtAltEmail.Text;
                            cmd.Parameters.Add("@Country", SqlDbType.NVarChar).Value = ddlCountry.SelectedValue;
                            cmd.Parameters.Add("@nonQualifiedReason", SqlDbType.NVarChar).Value = ddlNonQualified.SelectedValue;
                            cmd.Parameters.Add("@testdrivetype", SqlDbType.NVarChar).Value = ddltestdrivetype.SelectedValue;

                            // Each radio list sends its trimmed value, or "" in the else branch.
                            if (rblNameConfirmed.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = rblNameConfirmed.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = "";
                            }
                            // Always sent as an empty string; no control on the form supplies it.
                            cmd.Parameters.Add("@checkBrandifwrongname", SqlDbType.NVarChar).Value = "";
                            if (rblGoodTime.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@isgoodtimetotalk", SqlDbType.NVarChar).Value = rblGoodTime.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@isgoodtimetotalk", SqlDbType.NVarChar).Value = "";
                            }
                            if (rbldidregistered.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@confirmbrandfortestdrive", SqlDbType.NVarChar).Value = rbldidregistered.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@confirmbrandfortestdrive", SqlDbType.NVarChar).Value = "";
                            }


                            cmd.Parameters.Add("@Shrm_SvCtr", SqlDbType.NVarChar).Value = txtShwsercntr.SelectedValue;
                            cmd.Parameters.Add("@Dealer", SqlDbType.NVarChar).Value = txtDealer.Text;
                            // Sends the brand's name, not its srno, which matches how filldata
                            // finds the brand by text.
                            cmd.Parameters.Add("@Brand", SqlDbType.NVarChar).Value = ddlbrands.SelectedItem.Text;
                            cmd.Parameters.Add("@Line", SqlDbType.NVarChar).Value = ddlLine.SelectedValue;
                            cmd.Parameters.Add("@Model", SqlDbType.NVarChar).Value = txtModel.Text;
                            cmd.Parameters.Add("@callstatus", SqlDbType.NVarChar).Value = ddlcalstatus.SelectedValue;
                            // The session user id is converted to an integer first. A value that
                            // is not a number throws FormatException, and the catch reports it as
                            // not submitted.
                            cmd.Parameters.Add("@userid", SqlDbType.NVarChar).Value = Convert.ToInt32(userid);
                            cmd.Parameters.Add("@description", SqlDbType.NVarChar).Value = txtSummary.Value;
                            cmd.Parameters.Add("@callbackdate", SqlDbType.NVarChar).Value = txtClbDate.Text;
                            // The callback time is sent only when a callback date is given. A time
                            // entered without a date is saved as "".
                            if (txtClbDate.Text != "")
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = txtClbTime.Text;
                            }
                            else
                            {
                                cmd.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = "";
                            }
                            if (rbl3things.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@top3", SqlDbType.NVarChar).Value = rbl3things.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@top3", SqlDbType.NVarChar).Value = "";
                            }

                            if (rbldriving.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@driver", SqlDbType.NVarChar).Value = rbldriving.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@driver", SqlDbType.NVarChar).Value = "";
                            }

                            if (rblPurpose.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@purposeofnew", SqlDbType.NVarChar).Value = rblPurpose.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@purposeofnew", SqlDbType.NVarChar).Value = "";
                            }
                            if (rblCurrent.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@currentvehicle", SqlDbType.NVarChar).Value = rblCurrent.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@currentvehicle", SqlDbType.NVarChar).Value = "";
                            }
                            if (rbltrading.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@trading", SqlDbType.NVarChar).Value = rbltrading.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@trading", SqlDbType.NVarChar).Value = "";
                            }
                            cmd.Parameters.Add("@dontincurrent", SqlDbType.NVarChar).Value = txtDontlikecurrent.Text;
                            if (rbltimeframe.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@timeframe", SqlDbType.NVarChar).Value = rbltimeframe.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@timeframe", SqlDbType.NVarChar).Value = "";
                            }
                            if (rbldrivinglicense.SelectedValue != null)
                            {
                                cmd.Parameters.Add("@drivinglicense", SqlDbType.NVarChar).Value = rbldrivinglicense.SelectedValue.Trim();
                            }
                            else
                            {
                                cmd.Parameters.Add("@drivinglicense", SqlDbType.NVarChar).Value = "";
                            }
                            // Isqualified is "YES", "NO" or "", set by the status checks above.
                            cmd.Parameters.Add("@isQualified", SqlDbType.NVarChar).Value = Isqualified;
                            cmd.Parameters.Add("@appointmentdate", SqlDbType.NVarChar).Value = txtAppointmentdate.Text;
                            // The appointment time comes from a list's selected value and, like
                            // the callback time, is sent only when a date is present.
                            if (txtAppointmentdate.Text != "")
                            {
                                cmd.Parameters.Add("@appointmenttime", SqlDbType.NVarChar).Value = txtAppointmentTime.SelectedValue;
                            }
                            else
                            {
                                cmd.Parameters.Add("@appointmenttime", SqlDbType.NVarChar).Value = "";
                            }
                            cmd.ExecuteNonQuery();

                            if (con != null && (con.State == System.Data.ConnectionState.Open))
                            {
                                con.Close();
                            }
                            lblError.Text = "SUBMITTED!!! ";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('SUBMITTED');", true);

                            // Resets the radio lists just before the response moves to another
                            // page.
                            clear();
                            // Response.Redirect ends this response, so the code below it in this
                            // branch does not run. The query string carries the user id, the
                            // status the record had when it was loaded (not the new one) and
                            // Session["col"].
                            Response.Redirect("Agentbucket.aspx?U=" + userid + "&cs=" + Session["Callstatus"] + "&Col=" + Session["col"] + "&t=PREQUALIFY");

                            if (con != null && (con.State == System.Data.ConnectionState.Open))
                            {
                                con.Close();
                            }
                        }
                        else
                        {
                            lblError.Text = "NOT SUBMITTED. PLEASE TRY AGAIN ";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED. PLEASE TRY AGAIN');", true);
                        }
                        if (con != null && (con.State == System.Data.ConnectionState.Open))
                        {
                            con.Close();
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
                // Any failure while checking or saving comes here. The label gets the raw message,
                // and the alert gets a JavaScript-escaped copy.
                lblError.Text = "NOT SUBMITTED!!! " + ex.Message;
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED!!! " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
        }

        /// <summary>
        /// The loop only looks for the index equal to the clicked item's value, so the effect is to
        /// show view number value when 0 ≤ value &lt; Menu1.Items.Count; otherwise the view does
        /// not change. For example, value "2" with four items shows view 2. A value that is not a
        /// number throws, and nothing here catches it.
        /// </summary>
        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            for (int i = 0; i <= Menu1.Items.Count - 1; i++)
            {
                if (i == Convert.ToInt32(e.Item.Value))
                {
                    MultiView1.ActiveViewIndex = i;
                }
            }
        }

        /// <summary>
        /// Called on first load before filldata sets the stored answers, and after a successful
        /// submit before the redirect.
        /// </summary>
        private void clear()
        {
            rbl3things.SelectedValue = "";
            rblCurrent.SelectedValue = "";
            rbldidregistered.SelectedValue = "";
            rbldriving.SelectedValue = "";
            rbldrivinglicense.SelectedValue = "";
            rblGoodTime.SelectedValue = "";
            rblNameConfirmed.SelectedValue = "";
            rblPurpose.SelectedValue = "";
            rbltimeframe.SelectedValue = "";
            rbltrading.SelectedValue = "";
        }
        /// <summary>
        /// Refills the line list for the chosen brand. filldata also calls it directly, passing
        /// ddlbrands as the sender.
        /// </summary>
        protected void ddlbrands_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataTable dtLine = new DataTable();
            using (SqlConnection con = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    SqlCommand cmdLine = new SqlCommand("Select line from line where brand =@brand", con);
                    // Sends the brand's srno value, not its name, so the line table's brand column
                    // is compared with the srno.
                    cmdLine.Parameters.AddWithValue("@brand", ddlbrands.SelectedValue);
                    SqlDataAdapter sdaLine = new SqlDataAdapter(cmdLine);
                    sdaLine.Fill(dtLine);
                    ddlLine.DataSource = dtLine;
                    ddlLine.DataTextField = "line";
                    ddlLine.DataValueField = "line";
                    // DataBind replaces all earlier line items, so any line chosen before falls
                    // back to the SELECT placeholder inserted below.
                    ddlLine.DataBind();
                    ddlLine.Items.Insert(0, new ListItem("SELECT", ""));
                }
            }
        }
    }
}
