/*
 * Tests the caller pop-up pages, which take the caller's number in ANI and show the matching
 * lead's name in Label2 and its brand and line in Label3. The test class shares one running site
 * with the other test classes through the "site" collection.
 */
using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class CallerPopupTests(Site site)
{
    [Fact]
    public void RedirectShowsTheNewestLeadWithTheSameLastTenDigits()
    {
        site.Insert("t_data", "FirstName,LastName,Brand,Line,Mobile", "Old", "Caller", "Jeep", "Wrangler", "00971501112233");
        // Rows one and two end in the same ten digits, 1501112233, which is also what the ANI ends
        // in once %2B decodes to a plus sign. The test expects the later insert (Omar) to win. The
        // third row, 0591112233, differs in those digits.
        site.Insert("t_data", "FirstName,LastName,Brand,Line,Mobile", "Omar", "Haddad", "Fiat", "500", "971501112233");
        site.Insert("t_data", "FirstName,LastName,Brand,Line,Mobile", "Other", "Number", "Fiat", "Tipo", "0591112233");
        var browser = new Browser(site).Get("redirect.aspx?ANI=%2B971501112233");
        Assert.Equal("Omar Haddad", browser.Text("Label2"));
        Assert.Equal("Fiat 500", browser.Text("Label3"));
        // A number matching no lead shows the fallback text. Both spellings of the page name are
        // expected to reach the same page.
        Assert.Equal("Unknown caller", new Browser(site).Get("Redirect.aspx?ANI=111").Text("Label2"));
    }

    [Fact]
    public void RedirectFollowupMatchesTheLastNineDigitsOfFollowups()
    {
        site.Insert("t_followup", "FirstName,LastName,Brand,Line,Mobile", "Sara", "Khan", "Jeep", "Compass", "00966552223344");
        // The ANI 0552223344 and the stored 00966552223344 share only their last nine digits,
        // 552223344. Their last ten, 0552223344 and 6552223344, differ, so this match needs the
        // nine-digit rule.
        var browser = new Browser(site).Get("Redirect_f.aspx?ANI=0552223344");
        Assert.Equal("Sara Khan", browser.Text("Label2"));
        Assert.Equal("Jeep Compass", browser.Text("Label3"));
    }
}
