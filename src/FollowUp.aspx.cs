/*
 * Serves the follow-up call page for a logged-in agent. On the first request it fills three lookup
 * dropdowns, then loads one follow-up record chosen from the query string, marks that record
 * locked and shows two audit histories for it. Submit checks the country, call status, appointment
 * date and follow-up fields in a fixed order, then sends every form value to a stored procedure
 * and redirects to the agent bucket. Session carries the user id, the user type, the loaded call
 * status and a column value between these steps. Changing the follow-up status rebuilds the
 * description dropdown so it lists only the descriptions for that status.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using ClosedXML.Excel;
using System.Web.UI.HtmlControls;

namespace LANRERIA
{
    public partial class FollowUp : System.Web.UI.Page
    {
        /// <summary>
        /// Read from the "conString" configuration entry each time a page instance is built; every
        /// query on this page uses it.
        /// </summary>
        public string constring = ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        /// <summary>
        /// Set from Session["UserID"] on every request. Queries use it to limit records to the
        /// agent, and submit converts it to an int.
        /// </summary>
        private string userid = "";
        #region PageLoad
        /// <summary>
        /// A missing session user goes to login. Response.Redirect with its default end-response
        /// behaviour stops the request there, so no data is loaded for anonymous users.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserID"] != null)
            { userid = Session["UserID"].ToString(); }
            else
                Response.Redirect("login.aspx");

            // Postbacks restore control values from view state, so binding and loading run only on
            // the first request; running them again would overwrite the agent's edits.
            if (!IsPostBack)
            {
                // The radio lists are reset before fillddl and filldata run, so only values from
                // the loaded record end up selected.
                clear();
                fillddl();
                filldata();
            }
        }
        #endregion
        #region fillddl
        /// <summary>
        /// Fills the lookup dropdowns. This must run before filldata, because filldata selects
        /// stored values in these lists and those values have to be present as items.
        /// </summary>
        private void fillddl()
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            using (SqlConnection myConnection = new SqlConnection(constring))
            {
                using (SqlCommand myCommand = new SqlCommand())
                {
                    // Fill opens and closes the connection itself when the connection is closed.
                    // Only category 2 statuses are listed, and srno 3 is left out.
                    SqlDataAdapter myAdapter = new SqlDataAdapter("Select srno,callstatus from t_callstatus WHERE CATEGORY = 2 and  srno <>3 order by srno", myConnection);
                    myAdapter.Fill(dt);

                    ddlcalstatus.DataSource = dt;
                    ddlcalstatus.DataTextField = "callstatus";
                    ddlcalstatus.DataValueField = "srno";
                    ddlcalstatus.DataBind();

                    SqlDataAdapter myAdapter1 = new SqlDataAdapter("Select showroom from t_showroom order by showroom", myConnection);
                    myAdapter1.Fill(dt1);
                    txtShwsercntr.DataSource = dt1;
                    txtShwsercntr.DataTextField = "showroom";
                    txtShwsercntr.DataValueField = "showroom";
                    txtShwsercntr.DataBind();
                    // A "SELECT" item with an empty value is inserted after binding, so an
                    // unchosen showroom reads as "".
                    txtShwsercntr.Items.Insert(0, new ListItem("SELECT", ""));

                    // The first adapter is reused by swapping its command text. The description
                    // list starts unfiltered here; rblfollowupstatus_SelectedIndexChanged narrows
                    // it later.
                    myAdapter.SelectCommand.CommandText = "SELECT  [FollowUpDispositions]  FROM [LANRERIA].[dbo].[t_followupdescription]";
                    myAdapter.Fill(dt2);
                    ddlfollowupdecr.DataSource = dt2;
                    ddlfollowupdecr.DataTextField = "FollowUpDispositions";
                    ddlfollowupdecr.DataValueField = "FollowUpDispositions";
                    ddlfollowupdecr.DataBind();
                    ddlfollowupdecr.Items.Insert(0, new ListItem("SELECT", ""));

                }
            }
        }
        #endregion
        #region histroy
        /// <summary>
        /// Picks a single follow-up row, locks it and copies its columns into the form. It also
        /// binds the recent audit entries for the row's reference and the follow-up audit entries
        /// for its srno.
        /// </summary>
        private void filldata()
        {
            string sqlQuery = "";
            try
            {
                using (SqlConnection myConnection = new SqlConnection(constring))
                {
                    using (SqlCommand myCommand = new SqlCommand())
                    {
                        lblError.Text = "";
                        if ((myConnection != null) && (myConnection.State == ConnectionState.Closed))
                        {
                            myConnection.Open();
                        }
                        // With a non-empty srno the page opens that exact record. Without one it
                        // takes the agent's next record for the call status given in "ad".
                        if ((Request.QueryString["srno"] != null) && (!string.IsNullOrEmpty(Request.QueryString["srno"])))
                        {
                            // A record owned by another user can be opened only when the session
                            // type is "admin".
                            sqlQuery = @"SELECT top 1 * FROM  t_followup where srno=@srno and (userid=@userid or @type='admin')";
                        }
                        else
                        {
                            // Ordered by appointment date ascending with top 1, so the earliest
                            // appointment is taken first.
                            sqlQuery = @"SELECT top 1 * FROM  t_followup where   userid =@userid and  callstatus=@ad  order by appointmentdate";
                        }
                        SqlDataAdapter myAdapter = new SqlDataAdapter(sqlQuery, myConnection);
                        // A missing query value becomes DBNull. A null parameter value would be
                        // left out of the command, and the query would then fail with an
                        // unsupplied parameter.
                        myAdapter.SelectCommand.Parameters.AddWithValue("@srno", (object)Request.QueryString["srno"] ?? DBNull.Value);
                        myAdapter.SelectCommand.Parameters.AddWithValue("@userid", userid);
                        // Convert.ToString turns a missing session value into "", which never
                        // equals 'admin'.
                        myAdapter.SelectCommand.Parameters.AddWithValue("@type", Convert.ToString(Session["type"]));
                        myAdapter.SelectCommand.Parameters.AddWithValue("@ad", (object)Request.QueryString["ad"] ?? DBNull.Value);

                        DataTable dt = new DataTable();
                        myAdapter.Fill(dt);



                        // Zero rows means nothing matched; the else branch alerts the user and
                        // schedules a move to the login page.
                        if (dt.Rows.Count > 0)
                        {
                            // The record is flagged Locked='Y' as soon as it is loaded, before any
                            // field is shown. Nothing on this page clears the flag.
                            string srno = dt.Rows[0]["SrNo"].ToString();
                            string str2 = "Update t_followup set Locked='Y' where Srno =@srno";
                            SqlCommand cmd3 = new SqlCommand(str2, myConnection);
                            cmd3.Parameters.AddWithValue("@srno", srno);
                            cmd3.ExecuteNonQuery();

                            txtsrno.Text = dt.Rows[0]["SrNo"].ToString();
                            txtenquirytype.Text = dt.Rows[0]["Enquiry_Type"].ToString();
                            txtleadsource.Text = dt.Rows[0]["LeadSource"].ToString();
                            hypURL.Text = dt.Rows[0]["EMSreferencenumber"].ToString();
                            // The link target is the reference number placed inside a fixed URL
                            // path, so an empty reference gives a link with an empty segment.
                            hypURL.NavigateUrl = "https://leads.example/lightning/r/Lead/" + hypURL.Text + "/view";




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
                            // Brand and line are joined with one space; for example "A" and "B"
                            // show as "A B".
                            lblbrand.Text = dt.Rows[0]["Brand"].ToString() + " " + dt.Rows[0]["Line"].ToString();

                            // This selects the stored description in the unfiltered list filled by
                            // fillddl.
                            ddlfollowupdecr.SelectedValue = dt.Rows[0]["followupstatusdecr"].ToString();

                            // An empty stored country is skipped, so the dropdown keeps its
                            // default item.
                            if (dt.Rows[0]["Country"].ToString() != "")
                            {
                                ddlCountry.SelectedValue = dt.Rows[0]["Country"].ToString();
                            }
                            if (dt.Rows[0]["isNameConfirmed"].ToString() != "")
                            {
                                // The stored text is trimmed so that padded values still match the
                                // radio item values.
                                rblNameConfirmed.SelectedValue = dt.Rows[0]["isNameConfirmed"].ToString().Trim();
                            }
                            if (dt.Rows[0]["followupstatus"].ToString() != "")
                            {
                                rblfollowupstatus.SelectedValue = dt.Rows[0]["followupstatus"].ToString().Trim();
                            }
                            txtcustcomments.Text = dt.Rows[0]["custcomments"].ToString();

                            txtDealer.Text = dt.Rows[0]["Dealer"].ToString();
                            txtBrand.Text = dt.Rows[0]["Brand"].ToString();
                            txtLine.Text = dt.Rows[0]["Line"].ToString();
                            txtModel.Text = dt.Rows[0]["Model"].ToString();
                            // The showroom is selected only when it exists as an item, so a stored
                            // name missing from t_showroom leaves "SELECT" chosen.
                            if (txtShwsercntr.Items.FindByValue(dt.Rows[0]["Shrm_SvCtr"].ToString()) != null)
                            {
                                txtShwsercntr.SelectedValue = dt.Rows[0]["Shrm_SvCtr"].ToString();
                            }
                            txtlastdate.Text = dt.Rows[0]["lastdatechecked"].ToString();
                            txtClbDate.Text = dt.Rows[0]["callbackdate"].ToString();
                            txtClbTime.Text = dt.Rows[0]["callbacktime"].ToString();
                            ddlcalstatus.SelectedValue = dt.Rows[0]["callstatus"].ToString();
                            // The loaded status is kept in session. Submit rejects a status equal
                            // to it and passes it back to the bucket page when it redirects.
                            Session["Callstatus"] = dt.Rows[0]["callstatus"].ToString();
                            txtSummary.Value = dt.Rows[0]["description"].ToString();
                            txtAppointmentdate.Text = dt.Rows[0]["appointmentdate"].ToString();
                            txtAppointmentTime.Text = dt.Rows[0]["appointmenttime"].ToString();

                            // Shows up to three t_audit entries, newest first, for every t_data
                            // row that shares this record's reference number. The <> '' test stops
                            // an empty reference from matching all rows that have no reference.
                            string strSQL = "select top 3 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where a.srno in (select srno from t_data where EMSreferencenumber = @ref and EMSreferencenumber <> '') order by a.lastdatechecked desc";
                            SqlDataAdapter da = new SqlDataAdapter(strSQL, myConnection);
                            da.SelectCommand.Parameters.AddWithValue("@ref", dt.Rows[0]["EMSreferencenumber"].ToString());
                            DataSet ds = new DataSet();
                            da.Fill(ds);
                            gvAudit.DataSource = ds;
                            gvAudit.DataBind();


                            // Shows up to five follow-up audit entries for this record's srno,
                            // newest first.
                            string strSQL1 = "select top 5 a.srno,b.callstatus as callstatus,a.lastdatechecked,a.Description,c.fullname as Agent from t_audit_followup as a INNER JOIN t_callstatus as b on a.callstatus = b.srno INNER JOIN t_user as c on userid = c.srno where a.srno = @srno order by a.lastdatechecked desc";
                            SqlDataAdapter df = new SqlDataAdapter(strSQL1, myConnection);
                            df.SelectCommand.Parameters.AddWithValue("@srno", srno);
                            DataSet ds1 = new DataSet();
                            df.Fill(ds1);
                            gvfollowupaudit.DataSource = ds1;
                            gvfollowupaudit.DataBind();

                        }
                        else
                        {
                            // With no matching row, an alert is registered and a Refresh meta tag
                            // is added. The meta tag sends the browser to Login.aspx after five
                            // seconds.
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('No Data.You will now be redirected in 3 seconds');", true);
                            HtmlMeta meta = new HtmlMeta();
                            meta.HttpEquiv = "Refresh";
                            meta.Content = "5;url=Login.aspx";
                            this.Page.Controls.Add(meta);
                            Label1.Text = "You will now be redirected in 3 seconds";
                        }
                        if ((myConnection != null) && (myConnection.State == ConnectionState.Closed))
                        {
                            myConnection.Close();
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // The exception message is encoded for a JavaScript string in the alert and for
                // HTML in the label, so quotes or markup in it cannot break the page.
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                lblError.Text = HttpUtility.HtmlEncode(ex.Message);
            }
        }

        #endregion
        #region Submit
        /// <summary>
        /// Checks the inputs in order and stops at the first failure with a label message and an
        /// alert. Country must be chosen, status "28" is refused, and the status must differ from
        /// the loaded one. Status "34" needs a future appointment date, and status "46" needs a
        /// follow-up status plus a description when that status is "Terrible". Only then does it
        /// run sp_update_followup and redirect.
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
                if (ddlcalstatus.SelectedValue != "28")
                {

                    // This is the status saved in session by filldata. If the session has expired
                    // it becomes "", and any selected status then counts as changed.
                    string callstatus = Convert.ToString(Session["Callstatus"]);

                    if (ddlcalstatus.SelectedValue == callstatus)
                    {
                        lblError.Text = "Please change the callstatus";
                        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please change the callstatus');", true);
                    }
                    else
                    {
                        if (ddlcalstatus.SelectedValue == "34")
                        {
                            // The date is parsed with the current culture, and text that cannot be
                            // parsed throws into the catch below. The comparison is <= today, so
                            // today's date is refused and tomorrow's date passes.
                            if (txtAppointmentdate.Text == "" || Convert.ToDateTime(txtAppointmentdate.Text) <= DateTime.Now.Date)
                            {
                                lblError.Text = "Invalid appointment date";
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Invalid appointment date');", true);
                                return;
                            }

                        }

                        if (ddlcalstatus.SelectedValue == "46")

                        {

                            if (rblfollowupstatus.SelectedValue == "")
                            {
                                lblError.Text = "Please select followup status ";
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select followup status');", true);
                                return;
                            }

                            // A description is required only for "Terrible"; other follow-up
                            // statuses may leave it empty.
                            if (rblfollowupstatus.SelectedValue == "Terrible" && ddlfollowupdecr.SelectedValue == "")
                            {
                                lblError.Text = "Please select followup descrption. ";
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('Please select followup description');", true);
                                return;
                            }


                        }
                        using (SqlConnection myConnection = new SqlConnection(constring))
                        {
                            if ((myConnection != null) && (myConnection.State == ConnectionState.Closed))
                            {
                                myConnection.Open();
                            }


                            // An empty srno box means filldata loaded no record, so there is
                            // nothing to update.
                            if (txtsrno.Text != "")
                            {
                                SqlCommand myCommand = new SqlCommand("sp_update_followup", myConnection);
                                myCommand.CommandType = CommandType.StoredProcedure;
                                myCommand.Parameters.Add("@srno", SqlDbType.NVarChar).Value = txtsrno.Text;

                                myCommand.Parameters.Add("@Title", SqlDbType.NVarChar).Value = txtsal.Text;
                                myCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = txtfirstname.Text;
                                myCommand.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = txtLastname.Text;
                                myCommand.Parameters.Add("@POBox", SqlDbType.NVarChar).Value = txtPOBox.Text;
                                myCommand.Parameters.Add("@Address", SqlDbType.NVarChar).Value = txtAddress.Text;
                                myCommand.Parameters.Add("@City", SqlDbType.NVarChar).Value = txtCity.Text;
                                myCommand.Parameters.Add("@Mobile", SqlDbType.NVarChar).Value = txtMob.Text;
                                myCommand.Parameters.Add("@Telephone", SqlDbType.NVarChar).Value = txtTelephone.Text;
                                myCommand.Parameters.Add("@AltNumber", SqlDbType.NVarChar).Value = txtAltNumber.Text;
                                myCommand.Parameters.Add("@Email", SqlDbType.NVarChar).Value = txtEmail.Text;
                                myCommand.Parameters.Add("@AltEmail", SqlDbType.NVarChar).Value = txtAltEmail.Text;
                                myCommand.Parameters.Add("@Country", SqlDbType.NVarChar).Value = ddlCountry.SelectedValue;

                                if (rblNameConfirmed.SelectedValue != null)
                                {
                                    myCommand.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = rblNameConfirmed.SelectedValue.Trim();
                                }
                                else
                                {
                                    myCommand.Parameters.Add("@isNameConfirmed", SqlDbType.NVarChar).Value = "";
                                }

                                if (rblfollowupstatus.SelectedValue != null)
                                {
                                    myCommand.Parameters.Add("@followupstatus", SqlDbType.NVarChar).Value = rblfollowupstatus.SelectedValue.Trim();
                                }
                                else
                                {
                                    myCommand.Parameters.Add("@followupstatus", SqlDbType.NVarChar).Value = "";
                                }
                                // The "SELECT" placeholder has an empty value, so a description
                                // that was never chosen is sent as "".
                                myCommand.Parameters.Add("@followupstatusdecr", SqlDbType.NVarChar).Value = ddlfollowupdecr.SelectedValue.Trim();

                                myCommand.Parameters.Add("@custcomments", SqlDbType.NVarChar).Value = txtcustcomments.Text.Trim();
                                myCommand.Parameters.Add("@Shrm_SvCtr", SqlDbType.NVarChar).Value = txtShwsercntr.SelectedValue;
                                myCommand.Parameters.Add("@Dealer", SqlDbType.NVarChar).Value = txtDealer.Text;
                                myCommand.Parameters.Add("@Brand", SqlDbType.NVarChar).Value = txtBrand.Text;
                                myCommand.Parameters.Add("@Line", SqlDbType.NVarChar).Value = txtLine.Text;
                                myCommand.Parameters.Add("@Model", SqlDbType.NVarChar).Value = txtModel.Text;
                                myCommand.Parameters.Add("@callstatus", SqlDbType.NVarChar).Value = ddlcalstatus.SelectedValue;
                                // A user id that is not numeric throws FormatException here, which
                                // the catch reports as NOT SUBMITTED.
                                myCommand.Parameters.Add("@userid", SqlDbType.NVarChar).Value = Convert.ToInt32(userid);
                                myCommand.Parameters.Add("@description", SqlDbType.NVarChar).Value = txtSummary.Value;
                                myCommand.Parameters.Add("@callbackdate", SqlDbType.NVarChar).Value = txtClbDate.Text;
                                // A callback time is sent only together with a callback date;
                                // without a date it is sent as "".
                                if (txtClbDate.Text != "")
                                {
                                    myCommand.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = txtClbTime.Text;
                                }
                                else
                                {
                                    myCommand.Parameters.Add("@callbacktime", SqlDbType.NVarChar).Value = "";
                                }
                                myCommand.Parameters.Add("@appointmentdate", SqlDbType.NVarChar).Value = txtAppointmentdate.Text;
                                // The appointment time is read as the selected value of a list
                                // control, and it is sent only when an appointment date is set.
                                if (txtAppointmentdate.Text != "")
                                {
                                    myCommand.Parameters.Add("@appointmenttime", SqlDbType.NVarChar).Value = txtAppointmentTime.SelectedValue;
                                }
                                else
                                {
                                    myCommand.Parameters.Add("@appointmenttime", SqlDbType.NVarChar).Value = "";
                                }
                                myCommand.ExecuteNonQuery();

                                if (myConnection != null && myConnection.State == ConnectionState.Open)
                                {
                                    myConnection.Close();
                                }


                                lblError.Text = "SUBMITTED!!! ";
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('SUBMITTED');", true);
                                clear();
                                // The query string passes the user id, the status loaded before
                                // the edit, Session["col"] and t=FollowUp back to the bucket page.
                                Response.Redirect("Agentbucket.aspx?U=" + userid + "&cs=" + Session["Callstatus"] + "&Col=" + Session["col"] + "&t=FollowUp");

                                if (myConnection != null && myConnection.State == ConnectionState.Open)
                                {
                                    myConnection.Close();
                                }
                            }
                            else
                            {
                                lblError.Text = "NOT SUBMITTED. PLEASE TRY AGAIN ";
                                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED. PLEASE TRY AGAIN');", true);

                            }
                            if (myConnection != null && myConnection.State == ConnectionState.Open)
                            { myConnection.Close(); }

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
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "clentscript", "alert('NOT SUBMITTED!!! " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
        }
        #endregion
        #region clear
        /// <summary>
        /// Resets both radio lists. Page_Load calls it before the stored values are applied.
        /// </summary>
        private void clear()
        {
            rblNameConfirmed.SelectedValue = "";
            rblfollowupstatus.SelectedValue = "";
        }
        #endregion

        /// <summary>
        /// Runs when the follow-up status changes. It rebinds the description list to the rows for
        /// the chosen status, adds the "SELECT" placeholder back at the top and drops any previous
        /// choice.
        /// </summary>
        protected void rblfollowupstatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (SqlConnection myConnection = new SqlConnection(constring))
            {
                using (SqlCommand myCommand = new SqlCommand())
                {
                    DataTable dt2 = new DataTable();
                    SqlDataAdapter myAdapter = new SqlDataAdapter("SELECT  [FollowUpDispositions]  FROM [LANRERIA].[dbo].[t_followupdescription] where Followupstatus = @status", myConnection);
                    myAdapter.SelectCommand.Parameters.AddWithValue("@status", rblfollowupstatus.SelectedValue);
                    myAdapter.Fill(dt2);
                    ddlfollowupdecr.DataSource = dt2;
                    ddlfollowupdecr.DataTextField = "FollowUpDispositions";
                    ddlfollowupdecr.DataValueField = "FollowUpDispositions";
                    ddlfollowupdecr.DataBind();
                    ddlfollowupdecr.Items.Insert(0, new ListItem("SELECT", ""));
                }
            }
        }
    }
}
