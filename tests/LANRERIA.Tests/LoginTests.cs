using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class LoginTests(Site site)
{
    [Fact]
    public void EmptyPasswordIsRefused()
    {
        var browser = new Browser(site).Login("admin", "");
        Assert.Equal("Please fill all fields", browser.Text("lblError"));
    }

    [Fact]
    public void LogoutFromTheMasterPageLandsOnLogin()
    {
        var browser = new Browser(site).Get("FollowupDash.aspx").Post("target:btnLogout");
        Assert.Equal("/login.aspx", browser.Location);
        Assert.Contains("txtusrName", browser.Follow().Html);
    }
}
