/*
 * Exercises the agent pages for follow-ups and lost leads (FollowUp.aspx, Lostleads.aspx and
 * lostleads_dialer.aspx) against the shared site and database. Each test logs in a freshly created
 * agent, inserts leads owned by it with a unique reference or number, opens a page and posts the
 * form. It then reads the saved columns, the Locked flag and the audit rows straight from the
 * database. The tests expect opening a lead to set Locked to "Y", and a successful submit to set
 * it back to "N" and redirect to the agent bucket. They also expect a refused submit to show
 * lblError and leave the stored call status as it was.
 */
using System.Globalization;
using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class FollowupLostleadTests(Site site)
{
    /// <summary>
    /// Insert binds values by position in this order, so every Insert below passes callstatus and
    /// then the owning user id last.
    /// </summary>
    const string Cols = "FirstName,LastName,Mobile,Country,EMSreferencenumber,Brand,Line,callstatus,userid";

    (Browser, int) LoggedInAgent()
    {
        // Eight hex characters of a new GUID give each test its own user name in the shared t_user
        // table. Site.Agent gives the password "pw".
        string name = "fl" + Guid.NewGuid().ToString("N")[..8];
        int agent = site.Agent(name);
        return (new Browser(site).Login(name, "pw"), agent);
    }

    /// <summary>
    /// Table and column are put straight into the SQL text and only srno is bound as $1. SQLite
    /// integers come back as long, hence the 46L-style expectations.
    /// </summary>
    object Col(string table, string column, int srno) => site.Sql($"select {column} from {table} where srno = $1", srno);

    [Fact]
    public void AgentWorksAFollowUp()
    {
        var (browser, agent) = LoggedInAgent();
        string reference = "FU-" + agent;
        // A t_data lead with the same reference and an audit row, which the follow-up page is
        // expected to show as history (checked below).
        int lead = site.Insert("t_data", Cols, "Fatima", "Haddad", "0097455500001", "Qatar", reference, "GMC", "Yukon", 3, agent);
        site.Insert("t_audit", "srno,callstatus,lastdatechecked,Description,userid", lead, 3, "2024-01-05 10:00:00", "booked a showroom visit", agent);
        int srno = site.Insert("t_followup", Cols, "Fatima", "Haddad", "0097455500001", "Qatar", reference, "GMC", "Yukon", 28, agent);

        // ad=28 asks for a follow-up in status 28. This agent owns only the one inserted above, so
        // that row is the one that opens and gets locked.
        browser.Get("FollowUp.aspx?ad=28");
        Assert.Equal(srno.ToString(), browser.Value("txtsrno"));
        Assert.Equal("Fatima", browser.Value("txtfirstname"));
        Assert.Equal("Qatar", browser.Value("ddlCountry"));
        Assert.Equal("Y", Col("t_followup", "Locked", srno));
        Assert.Contains("booked a showroom visit", browser.Html);

        // Picking a rating posts back and fills ddlfollowupdecr with the reasons for that rating,
        // after a blank entry.
        browser.Post("target:rblfollowupstatus", ("rblfollowupstatus", "Terrible"));
        Assert.Equal(new[] { "", "Salesperson did not call back", "Long waiting time at the showroom", "Price higher than quoted" },
            browser.Options("ddlfollowupdecr").Select(o => o.value));

        // A successful submit redirects to the agent's bucket. It stores status, rating, reason
        // and name confirmation, unlocks the row and writes txtSummary as the Description of a
        // t_audit_followup row.
        browser.Post("btnSubmit", ("ddlcalstatus", "46"), ("ddlfollowupdecr", "Price higher than quoted"),
            ("rblNameConfirmed", "Yes"), ("txtSummary", "quote was higher"));
        Assert.StartsWith("/Agentbucket.aspx?U=" + agent, browser.Location);
        Assert.Equal(46L, Col("t_followup", "callstatus", srno));
        Assert.Equal("Terrible", Col("t_followup", "followupstatus", srno));
        Assert.Equal("Price higher than quoted", Col("t_followup", "followupstatusdecr", srno));
        Assert.Equal("Yes", Col("t_followup", "isNameConfirmed", srno));
        Assert.Equal("N", Col("t_followup", "Locked", srno));
        Assert.NotNull(Col("t_followup", "lastdatechecked", srno));
        Assert.Equal("quote was higher", site.Sql("select Description from t_audit_followup where srno = $1 and callstatus = 46 and userid = $2", srno, agent));

        // the next open shows the submitted call in the follow-up history
        browser.Get("FollowUp.aspx?srno=" + srno);
        Assert.Contains("Follow-up Completed", browser.Html);
        Assert.Equal("Terrible", browser.Value("rblfollowupstatus"));
    }

    [Fact]
    public void FollowUpSubmitRules()
    {
        var (browser, agent) = LoggedInAgent();
        int srno = site.Insert("t_followup", Cols, "Omar", "Saleh", "0096899900001", "Oman", "FR-" + agent, "Chevrolet", "Tahoe", 28, agent);
        browser.Get("FollowUp.aspx?ad=28");

        // The rules fire one at a time in this order: the status must change from 28, then a
        // rating is needed, then a reason. Each refusal leaves the form in place for the next
        // post.
        browser.Post("btnSubmit");
        Assert.Equal("Please change the callstatus from Not Called", browser.Text("lblError"));

        browser.Post("btnSubmit", ("ddlcalstatus", "46"));
        Assert.Equal("Please select followup status", browser.Text("lblError").Trim());

        // Post resends the current form, so this rating stays selected in every later submit of
        // this test.
        browser.Post("target:rblfollowupstatus", ("rblfollowupstatus", "Terrible"));
        browser.Post("btnSubmit", ("ddlcalstatus", "46"));
        Assert.Equal("Please select followup descrption.", browser.Text("lblError").Trim());

        // Status 34 needs an appointment date after today. Today's date is refused and callstatus
        // stays 28.
        browser.Post("btnSubmit", ("ddlcalstatus", "34"), ("txtAppointmentdate", DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)));
        Assert.Equal("Invalid appointment date", browser.Text("lblError"));
        Assert.Equal(28L, Col("t_followup", "callstatus", srno));

        string tomorrow = DateTime.Now.AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        browser.Post("btnSubmit", ("ddlcalstatus", "34"), ("txtAppointmentdate", tomorrow), ("txtAppointmentTime", "11:00 AM"));
        Assert.StartsWith("/Agentbucket.aspx", browser.Location);
        Assert.Equal(34L, Col("t_followup", "callstatus", srno));
        // The date and time are stored as the same text that was posted, in MM/dd/yyyy and "11:00
        // AM" form.
        Assert.Equal(tomorrow, Col("t_followup", "appointmentdate", srno));
        Assert.Equal("11:00 AM", Col("t_followup", "appointmenttime", srno));
    }

    [Fact]
    public void AgentWorksALostLead()
    {
        var (browser, agent) = LoggedInAgent();
        int srno = site.Insert("t_lostleads", Cols, "Layla", "Nasser", "0096171100001", "Lebanon", "LL-" + agent, "Cadillac", "CT5", 49, agent);

        browser.Get("Lostleads.aspx?ad=49");
        Assert.Equal("Layla", browser.Value("txtfirstname"));
        Assert.Equal("Lebanon", browser.Value("ddlCountry"));
        Assert.Equal("Y", Col("t_lostleads", "Locked", srno));

        // Choosing status 53 posts back and loads its sub-statuses.
        browser.Post("target:ddlcalstatus", ("ddlcalstatus", "53"));
        Assert.Equal(new[] { "", "Bought Another Brand", "Price Too High", "Postponed Purchase" }, browser.Options("ddlSubStatus").Select(o => o.value));

        // txtcustcomments is saved to custcomments on the lead, while txtSummary goes to the
        // t_audit_lostlead row.
        browser.Post("btnSubmit", ("ddlSubStatus", "Price Too High"), ("txtcustcomments", "found it cheaper"), ("txtSummary", "not coming back"));
        Assert.StartsWith("/Agentbucket.aspx?U=" + agent, browser.Location);
        Assert.Equal(53L, Col("t_lostleads", "callstatus", srno));
        Assert.Equal("Price Too High", Col("t_lostleads", "substatus", srno));
        Assert.Equal("found it cheaper", Col("t_lostleads", "custcomments", srno));
        Assert.Equal("N", Col("t_lostleads", "Locked", srno));
        Assert.Equal("not coming back", site.Sql("select Description from t_audit_lostlead where srno = $1 and callstatus = 53 and userid = $2", srno, agent));

        browser.Get("Lostleads.aspx?srno=" + srno);
        // The reopened lead's history is expected to show the status 53 call under this text.
        Assert.Contains("Still Not Interested", browser.Html);
    }

    [Fact]
    public void LostLeadWithoutCountryIsRefused()
    {
        var (browser, agent) = LoggedInAgent();
        // Country is inserted as NULL (Sql binds null as DBNull), and the submit is refused before
        // status 50 is saved.
        int srno = site.Insert("t_lostleads", Cols, "Karim", "Aziz", "0096550000001", null, "LC-" + agent, "GMC", "Sierra", 49, agent);
        browser.Get("Lostleads.aspx?ad=49").Post("btnSubmit", ("ddlcalstatus", "50"));
        Assert.Equal("Please select the proper country.", browser.Text("lblError").Trim());
        Assert.Equal(49L, Col("t_lostleads", "callstatus", srno));
    }

    [Theory]
    [InlineData("Lostleads.aspx?srno={0}")]
    [InlineData("lostleads_dialer.aspx?userLogin={1}&ANI=961{2}")]
    public void UnchangedCallStatusIsRefused(string page)
    {
        var (browser, agent) = LoggedInAgent();
        // A random eight-digit number keeps the ANI for the dialer case distinct from other tests'
        // lost leads. {2} inserts it after 961, so it matches the stored 00961 number.
        string number = new Random().Next(10000000, 99999999).ToString();
        int srno = site.Insert("t_lostleads", Cols + ",substatus", "Rami", "Khoury", "00961" + number, "Lebanon", "LU-" + agent, "GMC", "Yukon", 53, agent, "Price Too High");
        // {0} is the srno, {1} the agent's NGUCC login and {2} the number. Unused placeholders are
        // ignored by string.Format.
        browser.Get(string.Format(page, srno, site.Sql("select NGUCC from t_user where srno = $1", agent), number));
        Assert.Equal(srno.ToString(), browser.Value("txtsrno"));

        // Posting the stored status 53 again is refused. The sub-status stays and no audit row is
        // written.
        browser.Post("btnSubmit", ("ddlcalstatus", "53"));
        Assert.Equal("Please change the callstatus", browser.Text("lblError").Trim());
        Assert.Equal("Price Too High", Col("t_lostleads", "substatus", srno));
        Assert.Equal(0L, site.Sql("select count(*) from t_audit_lostlead where srno = $1", srno));
    }

    [Fact]
    public void DialerOpensTheNewestLostLeadByTheLastTenDigits()
    {
        string name = "dl" + Guid.NewGuid().ToString("N")[..8];
        int agent = site.Agent(name);
        // The number has nine digits, "5" + seven digits + "7". The ANI 966 + number then ends in
        // "6" + number, which is also the last ten digits of both 00966 and +966 forms.
        string number = "5" + new Random().Next(1000000, 9999999) + "7";
        site.Insert("t_lostleads", Cols, "Older", "Lead", "00966" + number, "Saudi Arabia", "LD1-" + agent, "GMC", "Yukon", 49, agent);
        int srno = site.Insert("t_lostleads", Cols, "Newer", "Lead", "+966" + number, "Saudi Arabia", "LD2-" + agent, "GMC", "Yukon", 49, agent);
        // Replacing the final 7 with 8 makes this mobile differ in its last digit, so it must not
        // match.
        site.Insert("t_lostleads", Cols, "Other", "Lead", "00966" + number[..^1] + "8", "Saudi Arabia", "LD3-" + agent, "GMC", "Yukon", 49, agent);

        // The dialer page takes the agent by NGUCC, which Site.Agent sets to the name plus
        // "-ngucc".
        var browser = new Browser(site).Login(name, "pw").Get($"lostleads_dialer.aspx?userLogin={name}-ngucc&ANI=966" + number);
        Assert.Equal(srno.ToString(), browser.Value("txtsrno"));
        Assert.Equal("Newer", browser.Value("txtfirstname"));
        Assert.Equal("LD2-" + agent, browser.Value("txtemcreferencenumber"));

        // The dialer page does not redirect; it shows SUBMITTED!!! in lblError. The callback date
        // and time are stored as posted, and the sub-status, NULL at insert, is saved as an empty
        // string.
        browser.Post("btnSubmit", ("ddlcalstatus", "50"), ("txtClbDate", "12/30/2030"), ("txtClbTime", "10:30"), ("txtSummary", "call me later"));
        Assert.Equal("SUBMITTED!!!", browser.Text("lblError").Trim());
        Assert.Equal(50L, Col("t_lostleads", "callstatus", srno));
        Assert.Equal("12/30/2030", Col("t_lostleads", "callbackdate", srno));
        Assert.Equal("10:30", Col("t_lostleads", "callbacktime", srno));
        Assert.Equal("", Col("t_lostleads", "substatus", srno));
        Assert.Equal("call me later", site.Sql("select Description from t_audit_lostlead where srno = $1 and callstatus = 50 and userid = $2", srno, agent));
    }

    [Theory]
    [InlineData("Default.aspx", "t_data", 5)]
    [InlineData("FollowUp.aspx", "t_followup", 28)]
    [InlineData("Lostleads.aspx", "t_lostleads", 49)]
    public void AnotherAgentsLeadOpensForAnAdminOnly(string page, string table, int status)
    {
        var (browser, agent) = LoggedInAgent();
        // The lead is owned by a second freshly created agent, not the logged-in one.
        int srno = site.Insert(table, Cols, "Other", "Agent", "0096550000009", "Kuwait", "OA-" + agent, "GMC", "Yukon", status, site.Agent("fl" + Guid.NewGuid().ToString("N")[..8]));
        // An agent who does not own the lead gets an empty form, and the lead is not locked.
        Assert.Equal("", browser.Get(page + "?srno=" + srno).Value("txtsrno"));
        Assert.Equal("N", Col(table, "Locked", srno));
        // The admin account opens the same srno.
        Assert.Equal(srno.ToString(), new Browser(site).Login("admin", "admin123").Get(page + "?srno=" + srno).Value("txtsrno"));
    }

    [Theory]
    [InlineData("FollowUp.aspx?srno={0}", "t_followup", 28)]
    [InlineData("lostleads_dialer.aspx?userLogin={1}&ANI=961{2}", "t_lostleads", 49)]
    public void HistoryIsTheOneOfTheLeadWithTheSameReference(string page, string table, int status)
    {
        var (browser, agent) = LoggedInAgent();
        string reference = "HR-" + agent, number = new Random().Next(10000000, 99999999).ToString();
        // The Mobile "0" keeps these t_data rows from matching any ANI. Their reference is the
        // lead's reference with a 0 appended, so it only starts with it.
        int longer = site.Insert("t_data", Cols, "Longer", "Reference", "0", "Lebanon", reference + "0", "GMC", "Yukon", 3, agent);
        int lead = site.Insert("t_data", Cols, "Hana", "Reference", "0", "Lebanon", reference, "GMC", "Yukon", 3, agent);
        site.Insert("t_audit", "srno,callstatus,lastdatechecked,Description,userid", longer, 3, "2024-01-05 10:00:00", "call on another lead", agent);
        site.Insert("t_audit", "srno,callstatus,lastdatechecked,Description,userid", lead, 3, "2024-01-06 10:00:00", "call on this lead", agent);
        int srno = site.Insert(table, Cols, "Hana", "Reference", "00961" + number, "Lebanon", reference, "GMC", "Yukon", status, agent);

        browser.Get(string.Format(page, srno, site.Sql("select NGUCC from t_user where srno = $1", agent), number));
        // Only the audit of the lead with exactly the same reference is expected; the longer
        // reference's history must not show.
        Assert.Contains("call on this lead", browser.Html);
        Assert.DoesNotContain("call on another lead", browser.Html);
    }

    [Theory]
    [InlineData("FollowUp.aspx?ad=28")]
    [InlineData("Lostleads.aspx?ad=49")]
    public void PagesNeedALogin(string page) =>
        Assert.Equal("/login.aspx", new Browser(site).Get(page).Location);
}
