/*
 * Runs agents through their pages with Browser sessions. Each test makes its own agents with
 * site.Agent, seeds leads they own, logs in, opens or submits a lead, and then reads the stored
 * columns and t_audit back with site.Sql. Stored joins several columns into one pipe-separated
 * string, so one assertion checks a whole saved form. The database is shared, so leads get random
 * mobiles and unique references. Tests that take the first not-called lead first move every other
 * status-5 lead to status 1.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace LANRERIA.Tests;

// The agent's work: the bucket (AgentBucket), new leads (Default) and the dialer form (AddNew_Dialer).
[Collection("site")]
public class AgentWorkTests(Site site)
{
    /// <summary>
    /// The number has twelve digits, 9665 plus eight random ones, so leads of different tests
    /// rarely share a mobile; this matters where the dialer looks leads up by number.
    /// </summary>
    static string NewMobile() => "9665" + Random.Shared.Next(10000000, 99999999);

    /// <summary>
    /// Inserts an unlocked lead with a Guid-based reference and returns the int that site.Insert
    /// gives, which is used as its srno.
    /// </summary>
    int Lead(int agent, int status, string name, string mobile = null, string country = "Kuwait") =>
        site.Insert("t_data", "FirstName,Mobile,Country,City,Email,EMSreferencenumber,callstatus,userid,Locked",
            name, mobile ?? NewMobile(), country, "Kuwait City", "lead@example.com", "EMS-" + Guid.NewGuid(), status, agent, "N");

    /// <summary>
    /// Turns "a,b" into a||'|'||b, so Stored(srno, "callstatus,Locked") reads back as "3|N". One
    /// NULL column makes the whole concatenation NULL, which Convert.ToString turns into an empty
    /// string.
    /// </summary>
    string Stored(int srno, string columns) =>
        Convert.ToString(site.Sql("select " + columns.Replace(",", "||'|'||") + " from t_data where srno = $1", srno));

    // A browser logged in as the agent (agents' password is "pw").
    Browser As(int agent) => new Browser(site).Login((string)site.Sql("select UserName from t_user where srno = $1", agent), "pw");

    Browser Open(int agent, int srno) => As(agent).Get("Default.aspx?U=" + agent + "&srno=" + srno);

    // Chooses Chevrolet (its lines come with the postback) and submits with line Tahoe and the given changes.
    static Browser Submit(Browser b, params (string, string)[] changes) =>
        b.Post("target:ddlbrands", ("ddlbrands", "1")).Post("btnSubmit", [("ddlLine", "Tahoe"), .. changes]);

    // Each grid row of the bucket as "link text count".
    static string[] BucketRows(Browser b) =>
        Regex.Matches(b.Html, "<a href=\"([^\"]*)\">([^<]*)</a></td><td>(\\d+)</td>")
            .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value) + " " + m.Groups[2].Value + " " + m.Groups[3].Value).ToArray();

    [Fact]
    public void AgentLogsInAndSeesTheirLeadsCountedPerStatusWithLinks()
    {
        // The agent gets two not-called leads, one call-back, one follow-up and one lost lead, and
        // aw-other's lead must not be counted.
        int agent = site.Agent("aw-bucket");
        Lead(agent, 5, "A"); Lead(agent, 5, "B"); Lead(agent, 1, "C");
        Lead(site.Agent("aw-other"), 5, "D");
        site.Insert("t_followup", "FirstName,callstatus,userid", "E", 28, agent);
        site.Insert("t_lostleads", "FirstName,callstatus,userid", "F", 49, agent);

        var b = new Browser(site).Login("aw-bucket", "pw");
        Assert.Equal("/AgentBucket.aspx?U=" + agent, b.Location);
        // The follow-up and lost links carry only the status, while the Default links also carry
        // the agent.
        Assert.Equal([
            $"Default.aspx?U={agent}&ad=1 Call Back 1",
            $"Default.aspx?U={agent}&ad=5 Not Called 2",
            "FollowUp.aspx?ad=28 Not Called 1",
            "Lostleads.aspx?ad=49 Not Called 1"], BucketRows(b.Follow()));
    }

    [Fact]
    public void BucketWithoutAnAgentGoesToLogin()
    {
        Assert.Equal("/login.aspx", new Browser(site).Get("AgentBucket.aspx").Location);
    }

    [Fact]
    public void AgentOpensANotCalledLeadAndQualifiesIt()
    {
        int agent = site.Agent("aw-qualify");
        int own = Lead(agent, 5, "Nadia");
        // ad=5 opens the first not-called lead, whoever it belongs to: other tests' leads are moved out of the way.
        site.Sql("update t_data set callstatus = 1 where callstatus = 5 and srno <> $1", own);
        var b = As(agent).Get("Default.aspx?U=" + agent + "&ad=5");
        int srno = int.Parse(b.Value("txtsrno"));
        Assert.Equal(Stored(srno, "FirstName"), b.Value("txtfirstname"));
        // Opening a lead locks it; the submit below is expected to leave it unlocked (N).
        Assert.Equal("Y", Stored(srno, "Locked"));

        b.Post("target:ddlbrands", ("ddlbrands", "1"));
        // Brand 1's postback fills the lines after the SELECT placeholder, and index 1 below skips
        // the showroom list's first option.
        Assert.Equal(["SELECT", "Tahoe", "Malibu"], b.Options("ddlLine").Select(o => o.text));
        string showroom = b.Options("txtShwsercntr")[1].text, mobile = NewMobile();
        b.Post("btnSubmit", ("ddlcalstatus", "3"), ("ddlLine", "Malibu"), ("txtfirstname", "Nadia"), ("txtCity", "Salmiya"),
            ("txtMob", mobile), ("txtEmail", "nadia@example.com"), ("ddlCountry", "Kuwait"), ("txtShwsercntr", showroom),
            ("rblGoodTime", "Yes"));

        // Status 3 returns the agent to the bucket with cs=5. The saved row has isQualified YES
        // and is unlocked, and exactly one audit row records the status and the agent.
        Assert.StartsWith($"/Agentbucket.aspx?U={agent}&cs=5", b.Location);
        Assert.Equal($"3|Nadia|Chevrolet|Malibu|{showroom}|Salmiya|{mobile}|nadia@example.com|Kuwait|Yes|YES|N",
            Stored(srno, "callstatus,FirstName,Brand,Line,Shrm_SvCtr,City,Mobile,Email,Country,isgoodtimetotalk,isQualified,Locked"));
        Assert.Equal(1L, site.Sql("select count(*) from t_audit where srno = $1 and callstatus = 3 and userid = $2", srno, agent));
        Assert.Contains("gvPrequalify", b.Follow().Html);

        // Reopening the lead shows a history row with the status label and the agent's display
        // name.
        var again = Open(agent, srno);
        Assert.Matches("<td>Qualified - Showroom Visit</td>.*<td>aw-qualify Agent</td>", again.Html);
    }

    [Theory]
    [InlineData("", 5, "1", "Please select the proper country. ")]
    [InlineData("Oman", 5, "5", "Please change the callstatus from Not Called")]
    [InlineData("Oman", 1, "1", "Please change the callstatus")]
    public void SubmitIsRefused(string country, int leadStatus, string status, string message)
    {
        // Each case makes its own agent. An empty country is refused, as is leaving Not Called at
        // 5 or resubmitting status 1 unchanged; none of these changes the lead or writes an audit
        // row.
        int agent = site.Agent("aw-refused" + leadStatus + status);
        int srno = Lead(agent, leadStatus, "Omar", country: country);
        var b = Open(agent, srno).Post("btnSubmit", ("ddlcalstatus", status));
        Assert.Equal(message, b.Text("lblError"));
        Assert.Equal(leadStatus.ToString(), Stored(srno, "callstatus"));
        Assert.Equal(0L, site.Sql("select count(*) from t_audit where srno = $1", srno));
    }

    [Fact]
    public void NotQualifiedNeedsAReasonAndTheLeadGoesToLostLeads()
    {
        int agent = site.Agent("aw-notqualified");
        int srno = Lead(agent, 5, "Sami");
        // Status 13 without a reason gets an alert and leaves the lead at 5.
        var b = Submit(Open(agent, srno), ("ddlcalstatus", "13"));
        Assert.Contains("alert('Please select non qualified reason')", b.Html);
        Assert.Equal("5", Stored(srno, "callstatus"));

        // The reason sits on the second tab.
        b.Post("target:Menu1", ("__EVENTARGUMENT", "1")).Post("btnSubmit", ("ddlNonQualified", "Budget"));
        // A copy lands in t_lostleads with status 49 and the same agent, found through the lead's
        // reference.
        Assert.Equal("13|Budget|NO", Stored(srno, "callstatus,nonQualifiedReason,isQualified"));
        Assert.Equal("49|" + agent + "|Sami", site.Sql("select callstatus||'|'||userid||'|'||FirstName from t_lostleads " +
            "where EMSreferencenumber = (select EMSreferencenumber from t_data where srno = $1)", srno));
    }

    [Fact]
    public void TestDriveNeedsItsType()
    {
        int agent = site.Agent("aw-testdrive");
        int srno = Lead(agent, 5, "Huda");
        // Status 22 without a test-drive type is refused; once the type is added, the lead saves
        // with isQualified YES and the page redirects.
        var b = Submit(Open(agent, srno), ("ddlcalstatus", "22"), ("txtShwsercntr", "Kuwait City Showroom"));
        Assert.Contains("alert('Please select the Test drive type.')", b.Html);
        Assert.Equal("5", Stored(srno, "callstatus"));

        b.Post("btnSubmit", ("ddltestdrivetype", "Home Test Drive"));
        Assert.NotNull(b.Location);
        Assert.Equal("22|Home Test Drive|YES", Stored(srno, "callstatus,testdrivetype,isQualified"));
    }

    [Fact]
    public void DialerOpensTheNewestLeadWithTheSameLast10DigitsAndStoresTheSubmit()
    {
        int agent = site.Agent("aw-dialer");
        string mobile = NewMobile();
        // Both leads share the mobile. The later insert has the higher srno and must be the one
        // opened and locked, while the older lead stays unlocked. The ANI adds 00 in front of the
        // number.
        int older = Lead(agent, 5, "Older", mobile);
        int srno = Lead(agent, 5, "Newer", mobile);
        // userLogin is the agent's user name plus -ngucc.
        var b = As(agent).Get("AddNew_Dialer.aspx?userLogin=aw-dialer-ngucc&ANI=00" + mobile);
        Assert.Equal(srno.ToString(), b.Value("txtsrno"));
        Assert.Equal("Newer", b.Value("txtfirstname"));
        Assert.Equal("N|Y", Stored(older, "Locked") + "|" + Stored(srno, "Locked"));

        // A call-back with a date and time reports SUBMITTED on the same page. It saves an empty
        // test-drive type, unlocks the lead and writes one audit row.
        b.Post("btnSubmit", ("ddlcalstatus", "1"), ("ddlbrands", "GMC"), ("ddlLine", "Yukon"),
            ("txtClbDate", "12/14/2030"), ("txtClbTime", "10:00"));
        Assert.Equal("SUBMITTED!!! ", b.Text("lblError"));
        Assert.Equal("1|GMC|Yukon|12/14/2030|10:00||N", Stored(srno, "callstatus,Brand,Line,callbackdate,callbacktime,testdrivetype,Locked"));
        Assert.Equal(1L, site.Sql("select count(*) from t_audit where srno = $1 and callstatus = 1 and userid = $2", srno, agent));
    }

    [Fact]
    public void DefaultWorksAsTheLoggedInAgentNotTheOneInTheAddress()
    {
        // Without a login the page redirects to login. Once logged in, the agent in U is ignored
        // and the agent's own call-back lead opens.
        int me = site.Agent("aw-me"), other = site.Agent("aw-notme");
        int mine = Lead(me, 1, "Mine");
        Lead(other, 1, "Theirs");
        Assert.Equal("/login.aspx", new Browser(site).Get("Default.aspx?U=" + other + "&ad=1").Location);
        Assert.Equal(mine.ToString(), As(me).Get("Default.aspx?U=" + other + "&ad=1").Value("txtsrno"));
    }

    [Theory]
    [InlineData("AddNew_Dialer.aspx", "t_data")]
    [InlineData("lostleads_dialer.aspx", "t_lostleads")]
    public void DialerPagesTakeOnlyTheLoggedInAgentsDialerLogin(string page, string table)
    {
        // A random eight-character name keeps each run of the theory apart. The first agent's name
        // is the other's name plus "me", so the two logins share a prefix. Both an anonymous
        // browser and that first agent are sent to login, and the lead stays unlocked.
        string name = "aw" + Guid.NewGuid().ToString("N")[..8], mobile = NewMobile();
        int me = site.Agent(name + "me"), other = site.Agent(name);
        int srno = site.Insert(table, "FirstName,Mobile,Country,callstatus,userid,Locked", "Theirs", mobile, "Kuwait", 1, other, "N");
        string url = page + "?userLogin=" + name + "-ngucc&ANI=" + mobile;
        Assert.Equal("/login.aspx", new Browser(site).Get(url).Location);
        Assert.Equal("/login.aspx", As(me).Get(url).Location);
        Assert.Equal("N", site.Sql("select Locked from " + table + " where srno = $1", srno));
    }

    [Fact]
    public void TwoAgentsAskingForNotCalledLeadsGetDifferentOnes()
    {
        // Only the two pool leads stay not-called. Two other agents asking for ad=5 in turn must
        // get different leads, first the lower srno and then the next one.
        int first = Lead(site.Agent("aw-pool1"), 5, "Pool1"), second = Lead(site.Agent("aw-pool2"), 5, "Pool2");
        site.Sql("update t_data set callstatus = 1 where callstatus = 5 and srno not in ($1, $2)", first, second);
        Assert.Equal(first.ToString(), As(site.Agent("aw-pooler1")).Get("Default.aspx?ad=5").Value("txtsrno"));
        Assert.Equal(second.ToString(), As(site.Agent("aw-pooler2")).Get("Default.aspx?ad=5").Value("txtsrno"));
    }

    [Fact]
    public void DialerSubmitWithoutALeadIsNotSubmitted()
    {
        int agent = site.Agent("aw-nolead");
        // No lead is expected to match this ANI, so submitting the form is refused with the NOT
        // SUBMITTED message.
        var b = As(agent).Get("AddNew_Dialer.aspx?userLogin=aw-nolead-ngucc&ANI=0000000001");
        b.Post("btnSubmit", ("ddlcalstatus", "1"), ("ddlCountry", "Kuwait"), ("ddlbrands", "GMC"), ("ddlLine", "Yukon"));
        Assert.Equal("NOT SUBMITTED. PLEASE TRY AGAIN ", b.Text("lblError"));
    }
}
