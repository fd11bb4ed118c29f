/*
 * Backs a dashboard page. On the first request it fills the year, month, country and dealer
 * drop-downs from the clock and the database, and it exposes static page methods that client
 * script can call with the chosen filters to get chart data. Every page method follows one
 * pattern: start a parameterized query on a year, add a condition for each non-empty month,
 * country or dealer argument, group the rows, and return each row as a slash-joined string.
 * Failures in those methods are appended to a log file whose path is resolved once from
 * configuration. The method then returns whatever rows it had already read. The year list must be
 * built before the month list, because the months offered depend on the selected year.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;


using System.IO;


using System.Net.Mail;
using System.Web.Services;
using LANRERIA;

namespace LANRERIA
{
    public partial class Dashboard : System.Web.UI.Page
    {

        /// <summary>
        /// Static, so it is read once per application domain and shared by the page lifecycle code
        /// and the static page methods, which have no page instance to read from.
        /// </summary>
        public static string constring = ConfigurationManager.ConnectionStrings["conString"].ConnectionString;
        static string LogFileName = ConfigurationManager.AppSettings["LogFile"];
        /// <summary>
        /// Mapped to a physical path through HttpContext.Current when the type is first
        /// initialized, so that first use has to happen inside a request. After that, every catch
        /// block below appends to this same file.
        /// </summary>
        static string FilePath = HttpContext.Current.Server.MapPath(LogFileName);
        protected void Page_Load(object sender, EventArgs e)
        {

            // The controls are filled only on the first request. On postbacks the lists and
            // selections come back from view state, and rebuilding them here would reset the
            // user's choices.
            if (!IsPostBack)
            {
                loadyear();
                // Must run after loadyear, because it reads ddlYear.SelectedValue, which loadyear
                // has just set to the current year.
                loadmonth(Convert.ToInt32(ddlYear.SelectedValue));
                loadcountry();
                loadDealer();
            }
        }

        protected void loadyear()
        {
            for (int i = 2020; i <= DateTime.Now.Year; i++)
            {
                ddlYear.Items.Add(i.ToString());
            }
            ddlYear.Items.FindByValue(DateTime.Now.Year.ToString()).Selected = true;
        }

        /// <summary>
        /// Rebuilds the month list for the given year. For the current year only the months so far
        /// appear: in May the items are January to May with values 1 to 5. Any other year gives all
        /// twelve months.
        /// </summary>
        protected void loadmonth(int year)
        {
            // Clearing first is needed because the year handler calls this again. Without it, the
            // new months would be appended after the old ones. The previous month selection is
            // dropped as a result.
            ddlMonth.Items.Clear();
            ListItem item = new ListItem();
            int i;
            int count = 0;
            if (year == DateTime.Now.Year)
            {

                count = DateTime.Now.Month;
            }
            else
            {
                count = 12;
            }
            for (i = 1; i <= count; i++)
            {
                int month = 0;
                item = new ListItem();
                if (i > 12)
                {
                    month = i - 12;
                }
                else
                {
                    month = i;
                }
                // Maps the month number to its English name for display only.
                switch (month)
                {
                    case 1:
                        item.Text = "January";
                        break;
                    case 2:
                        item.Text = "February";
                        break;
                    case 3:
                        item.Text = "March";
                        break;
                    case 4:
                        item.Text = "April";
                        break;
                    case 5:
                        item.Text = "May";
                        break;
                    case 6:
                        item.Text = "June";
                        break;
                    case 7:
                        item.Text = "July";
                        break;
                    case 8:
                        item.Text = "August";
                        break;
                    case 9:
                        item.Text = "September";
                        break;
                    case 10:
                        item.Text = "October";
                        break;
                    case 11:
                        item.Text = "November";
                        break;
                    case 12:
                        item.Text = "December";
                        break;
                }
                // The value stays the month number rather than the name, because the page methods
                // compare it with the monthnum column.
                item.Value = i.ToString();
                ddlMonth.Items.Add(item);
            }
            // The placeholder is inserted at index 0 after the loop, so it is the default
            // selection. Its empty value tells the page methods to skip the month filter.
            ddlMonth.Items.Insert(0, new ListItem("Month", ""));
        }


        /// <summary>
        /// Binds every row of t_country, sorted by name. Text and value are both the country name,
        /// which the page methods compare with the Country column.
        /// </summary>
        protected void loadcountry()
        {

            DataTable dtPrc = new DataTable();
            using (SqlConnection sqlCon = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {

                    // SqlDataAdapter.Fill opens and closes the connection itself when it is
                    // closed, so no explicit Open is needed here.
                    new SqlDataAdapter(new SqlCommand("Select Country from t_country order by Country", sqlCon)).Fill(dtPrc);
                    ddlCountry.DataSource = dtPrc;
                    ddlCountry.DataTextField = "Country";
                    ddlCountry.DataValueField = "Country";
                    ddlCountry.DataBind();
                    // The empty-value placeholder means the page methods apply no country filter.
                    ddlCountry.Items.Insert(0, new ListItem("Country", ""));
                }
            }
        }

        protected void loadDealer()
        {

            DataTable dtPrc = new DataTable();
            using (SqlConnection sqlCon = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {

                    new SqlDataAdapter(new SqlCommand("Select distinct CountryDealer from VT_MISDATA_Dashboard order by CountryDealer", sqlCon)).Fill(dtPrc);
                    ddlDealer.DataSource = dtPrc;
                    ddlDealer.DataTextField = "CountryDealer";
                    ddlDealer.DataValueField = "CountryDealer";
                    ddlDealer.DataBind();
                    ddlDealer.Items.Insert(0, new ListItem("CountryDealer", ""));
                }
            }
        }

        /// <summary>
        /// Page method that counts rows per month and country for the given filters. Year is always
        /// applied. Month, Country and Dealer are applied only when the argument is not exactly the
        /// empty string. Rows come back ordered by month number.
        /// </summary>
        [WebMethod]
        public static string[] GetDataReceived(string Year, string Month, string Country, string Dealer)
        {

            List<string> getlCountryData = new List<string>();
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {
                        sqlCmd.CommandType = CommandType.Text;

                        // The base query always filters on year. Each later condition is appended
                        // with its value passed as a parameter, so the argument text never becomes
                        // part of the SQL itself.
                        String Query = "select distinct monthnum,Month,Country,count(*) as TotalData FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard] where yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);

                        // An empty string means the drop-down placeholder was chosen, so this
                        // column is left unfiltered.
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        // The appended conditions have to come before GROUP BY, which is why this
                        // suffix is added last.
                        Query = Query + "  group by Monthnum,Month,Country order by Monthnum";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        // Assigning the connection after Open still works, because the command
                        // only needs a connection by the time ExecuteReader runs.
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {

                            while (sqldr.Read())
                            {
                                // Month and country are uppercased and the count is written as is.
                                // For example, 42 rows in March give "MARCH/<COUNTRY>/42", and
                                // callers split on "/".
                                getlCountryData.Add(string.Format("{0}/{1}/{2}", sqldr["Month"].ToString().ToUpper(), sqldr["Country"].ToString().ToUpper(), sqldr["TotalData"]));

                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while connecting, querying or reading is appended to the shared log
                // file, and the method still returns normally. The caller then gets the rows
                // collected before the failure, often none, instead of an error.
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }
            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Same filters and grouping as GetDataReceived, but each row carries the sum of the
        /// contacted column and a contact rate. The country comes last:
        /// MONTH/Contacted/ContactRate/COUNTRY.
        /// </summary>
        [WebMethod]
        public static string[] GetDataConnected(string Year, string Month, string Country, string Dealer)
        {

            List<string> getlCountryData = new List<string>();
            try
            {

                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {

                        sqlCmd.CommandType = CommandType.Text;


                        // Multiplying by 100.0 forces decimal division. STR with its default
                        // length of 10 and no decimals then rounds to a whole number and left-pads
                        // it with spaces. For example, 30 contacted out of 120 rows gives 25.0,
                        // then "        25", then "        25%", so callers may need to trim.
                        String Query = "select distinct monthnum,month,Country,sum(contacted) as Contacted,Str(sum(contacted)*100.0/count(*)) + '%' as ContactRate FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard]  where yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        Query = Query + "  group by monthnum,month,Country order by monthnum";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {

                            while (sqldr.Read())
                            {
                                // The field order here differs from GetDataReceived, so the client
                                // reads the country from the fourth part rather than the second.
                                getlCountryData.Add(string.Format("{0}/{1}/{2}/{3}", sqldr["month"].ToString().ToUpper(), sqldr["Contacted"], sqldr["ContactRate"], sqldr["Country"].ToString().ToUpper()));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }
            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Sums Qualified1 per month and country under the same filters. Rows come back as
        /// MONTH/Qualified/COUNTRY, ordered by month number.
        /// </summary>
        [WebMethod]
        public static string[] GetDataQualified(string Year, string Month, string Country, string Dealer)
        {

            List<string> getlCountryData = new List<string>();
            try
            {

                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {

                        sqlCmd.CommandType = CommandType.Text;
                        String Query = "select distinct monthnum,month,Country,sum([Qualified1]) as Qualified FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard] where yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        Query = Query + "  group by monthnum,month,Country order by monthnum";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {
                            while (sqldr.Read())
                            {
                                // The sum is written unformatted. Because of the grouping, each
                                // month and country pair appears at most once.
                                getlCountryData.Add(string.Format("{0}/{1}/{2}", sqldr["month"].ToString().ToUpper(), sqldr["Qualified"], sqldr["Country"].ToString().ToUpper()));
                            }

                        }


                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }
            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Counts the filtered rows per EnquiryType, sorted by type, with no month or country
        /// breakdown. Rows come back as TYPE/count.
        /// </summary>
        [WebMethod]
        public static string[] GetDataenquiryQualified(string Year, string Month, string Country, string Dealer)
        {

            List<string> getlCountryData = new List<string>();
            try
            {

                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {

                        sqlCmd.CommandType = CommandType.Text;


                        // COUNT(EnquiryType) skips NULLs. Rows with no enquiry type therefore form
                        // one group counted as 0, and that group's DBNull name becomes an empty
                        // string, giving "/0".
                        String Query = "select EnquiryType,COUNT(EnquiryType) as c1 FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard] where yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        Query = Query + "  group by EnquiryType order by EnquiryType";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {

                            while (sqldr.Read())
                            {
                                getlCountryData.Add(string.Format("{0}/{1}", sqldr["EnquiryType"].ToString().ToUpper(), sqldr["c1"]));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }
            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Reads data_funnel instead of the dashboard view, summing its COUNT column per COLLECTION
        /// under the same four filters. That table therefore has to carry yearnum, monthnum,
        /// Country and CountryDealer columns.
        /// </summary>
        [WebMethod]
        public static string[] GetDataFunnel(string Year, string Month, string Country, string Dealer)
        {

            List<string> getlCountryData = new List<string>();
            try
            {


                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {

                        sqlCmd.CommandType = CommandType.Text;


                        String Query = "SELECT COLLECTION,SUM(COUNT) AS C FROM data_funnel where yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        // There is no ORDER BY, so the server may return the stages in any order.
                        // A client that needs them in sequence has to place them by name.
                        Query = Query + "  GROUP BY COLLECTION";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {


                            while (sqldr.Read())
                            {


                                // Each row becomes "STAGE/total", with the stage name uppercased.
                                getlCountryData.Add(string.Format("{0}/{1}", sqldr["COLLECTION"].ToString().ToUpper(), sqldr["C"]));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }

            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Counts qualified rows per callstatus under the usual filters, sorted by callstatus. Rows
        /// come back as STATUS/count.
        /// </summary>
        [WebMethod]
        public static string[] GetQualifiedReason(string Year, string Month, string Country, string Dealer)
        {
            List<string> getlCountryData = new List<string>();
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {
                        sqlCmd.CommandType = CommandType.Text;
                        // Only rows with Qualified1 = 1 and a campaign source other than 'Not
                        // mentioned' are counted. The <> test also drops rows whose CampaignSource
                        // is NULL, because a comparison with NULL is never true.
                        String Query = "select distinct [callstatus],count(*) as Count FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard]  where  [Qualified1]=1 and " +
                                         " [CampaignSource] <>'Not mentioned' and yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);
                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        Query = Query + "  group by callstatus order by callstatus";
                        sqlCmd.CommandText = Query;
                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {
                            while (sqldr.Read())
                            {
                                getlCountryData.Add(string.Format("{0}/{1}", sqldr["callstatus"].ToString().ToUpper(), sqldr["Count"]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }
            }

            return getlCountryData.ToArray();
        }

        /// <summary>
        /// For each campaign source, splits the filtered rows into a qualified count and an others
        /// count. Rows look like "&lt;SOURCE&gt;/QAULIFIED/12", using the label exactly as the
        /// query spells it, so the client has to match that spelling.
        /// </summary>
        [WebMethod]
        public static string[] GetleadbyCampaign(string Year, string Month, string Country, string Dealer)
        {
            List<string> getlCountryData = new List<string>();
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(constring))
                {
                    using (SqlCommand sqlCmd = new SqlCommand())
                    {
                        sqlCmd.CommandType = CommandType.Text;
                        // The label is computed per row: Qualified1 equal to 1 gives 'Qaulified',
                        // and every other value, including NULL, gives 'Others'.
                        String Query = "select [CampaignSource],case when Qualified1=1 then 'Qaulified' else 'Others' end as Qaulify," +
                                        "count(*) as Count FROM [LANRERIA].[dbo].[VT_MISDATA_Dashboard] where [CampaignSource] <>'Not mentioned' and yearnum = @Year";
                        sqlCmd.Parameters.AddWithValue("@Year", Year);

                        if (Month != "")
                        {
                            Query = Query + " and monthnum = @Month";
                            sqlCmd.Parameters.AddWithValue("@Month", Month);
                        }
                        if (Country != "")
                        {
                            Query = Query + " and Country = @Country";
                            sqlCmd.Parameters.AddWithValue("@Country", Country);
                        }
                        if (Dealer != "")
                        {
                            Query = Query + " and CountryDealer = @Dealer";
                            sqlCmd.Parameters.AddWithValue("@Dealer", Dealer);
                        }
                        // Grouping is on Qualified1 itself, not on the label. Each distinct non-1
                        // value, such as 0 and NULL, therefore yields its own OTHERS row for the
                        // same source. Descending order puts the qualified row first within each
                        // source.
                        Query = Query + "  group by CampaignSource,Qualified1 order by CampaignSource,Qualified1 desc";

                        sqlCmd.CommandText = Query;

                        sqlCon.Open();
                        sqlCmd.Connection = sqlCon;
                        using (SqlDataReader sqldr = sqlCmd.ExecuteReader())
                        {
                            while (sqldr.Read())
                            {
                                getlCountryData.Add(string.Format("{0}/{1}/{2}", sqldr["CampaignSource"].ToString().ToUpper(), sqldr["Qaulify"].ToString().ToUpper(), sqldr["Count"]));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(FilePath, true))
                {

                    sw.WriteLine("Message : GetOpenDataLst " + ex.Message + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + "Date :" + DateTime.Now.ToString());
                    sw.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
                }

            }

            return getlCountryData.ToArray();
        }

        /// <summary>
        /// Rebuilds the months for the newly chosen year. Picking an earlier year shows all twelve
        /// months, while returning to the current year trims the list to the months so far. The
        /// previous month selection is lost either way.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadmonth(Convert.ToInt32(ddlYear.SelectedValue));
        }
        /// <summary>
        /// Replaces the dealer list with dealers from CompleteData whose country contains the
        /// selected country name. After this runs, the item values are DealerCode and the texts are
        /// Dealer names, rather than the CountryDealer values loadDealer bound. The placeholder
        /// text also becomes "Dealer".
        /// </summary>
        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataTable dtPrc = new DataTable();
            using (SqlConnection sqlCon = new SqlConnection(constring))
            {
                using (SqlCommand cmd = new SqlCommand())
                {

                    // LIKE with wildcards on both sides matches any country containing the value.
                    // With the placeholder's empty value the pattern is '%%', which matches every
                    // non-null country, so all dealers are listed.
                    cmd.CommandText = "Select distinct DealerCode, Dealer from CompleteData where country like '%' + @Country + '%' order by Dealer";
                    cmd.Connection = sqlCon;
                    cmd.Parameters.AddWithValue("@Country", ddlCountry.SelectedValue.ToString());
                    // Fill opens and closes the connection itself, so the command only needs its
                    // connection and parameter set beforehand.
                    new SqlDataAdapter(cmd).Fill(dtPrc);
                    ddlDealer.DataSource = dtPrc;
                    ddlDealer.DataTextField = "Dealer";
                    ddlDealer.DataValueField = "DealerCode";
                    ddlDealer.DataBind();
                    ddlDealer.Items.Insert(0, new ListItem("Dealer", ""));
                }
            }

        }
    }
}
