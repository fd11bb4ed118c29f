/*
 * Checks login.aspx and logout. Admin is sent to ReportBucket with U=1, and an agent is sent to
 * AgentBucket with its own srno. A wrong password and an empty one each show their own lblError
 * text, and logging out makes later pages redirect to login.
 */
using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class LoginTests(Site site)
{
    [Fact]
    public void AdminGoesToReportBucketAndAgentToAgentBucket()
    {
        // The admin account is expected to have srno 1, hence U=1.
        Assert.Equal("/ReportBucket.aspx?U=1", new Browser(site).Login("admin", "admin123").Location);
        int agent = site.Agent("login1");
        Assert.Equal("/AgentBucket.aspx?U=" + agent, new Browser(site).Login("login1", "pw").Location);
    }

    [Fact]
    public void WrongOrMissingPasswordIsRefused()
    {
        Assert.Equal("UserName or password missmatch.", new Browser(site).Login("admin", "wrong").Text("lblError"));
        Assert.Equal("Please fill all fields", new Browser(site).Login("admin", "").Text("lblError"));
    }

    [Fact]
    public void LogoutEndsTheSessionAndLandsOnLogin()
    {
        site.Agent("logout1");
        // Logout is a postback of btnLogout from a page reached after login.
        var browser = new Browser(site).Login("logout1", "pw").Get("FollowupDash.aspx").Post("target:btnLogout");
        Assert.Equal("/login.aspx", browser.Location);
        Assert.Contains("txtusrName", browser.Follow().Html);
        // The same Browser still sends its cookies, so this redirect shows the server ended the
        // session.
        Assert.Equal("/login.aspx", browser.Get("AgentBucket.aspx").Location);
    }
}
