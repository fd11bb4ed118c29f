/*
 * Exercises DashBoard.aspx. Its JSON web methods are posted to the way the page's script does it,
 * and they return "/"-joined rows counting this year's leads by month, country, enquiry type,
 * funnel stage and campaign. The year, month, country and dealer drop-downs are checked through
 * postbacks. The constructor seeds six leads once for the whole class, in two countries used by no
 * other test, and Call narrows unfiltered results to those countries. Counts like 67% for January
 * Dashland follow from the status codes seeded there.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using Xunit;

namespace LANRERIA.Tests;

[Collection("site")]
public class DashboardTests
{
    readonly Site site;
    /// <summary>
    /// xUnit builds a new instance for every test, so the flag is static to keep the six leads from
    /// being inserted again.
    /// </summary>
    static bool seeded;
    /// <summary>
    /// Fixed when the class loads. The seeded dataloaddate values and every Call request use it, so
    /// all expected rows are for the current year.
    /// </summary>
    static readonly int Year = DateTime.Now.Year;

    // This year's leads in two countries of their own (other tests' leads are in other countries):
    // Dashland with dealers DSH-01 and DSH-02, Chartia with CHT-01; January and February.
    public DashboardTests(Site site)
    {
        this.site = site;
        if (seeded) return;
        seeded = true;
        site.Sql("insert into t_country (Country) values ('Dashland'), ('Chartia')");
        // Each lead is loaded on the 10th of its month at 11:00, so month grouping puts it in
        // January or February.
        foreach (var (month, country, code, dealer, status, enquiry, campaign) in new[] {
            (1, "Dashland", "DSH-01", "Dash Motors", 3, "Test Drive", "Email"),
            (1, "Dashland", "DSH-01", "Dash Motors", 5, "Test Drive", ""),
            (1, "Dashland", "DSH-02", "Dash Cars", 13, "Brochure", "Email"),
            (1, "Chartia", "CHT-01", "Chart Autos", 22, "Brochure", "Radio"),
            (2, "Dashland", "DSH-02", "Dash Cars", 2, "Test Drive", "Radio"),
            (2, "Chartia", "CHT-01", "Chart Autos", 24, "Test Drive", "Email") })
            site.Insert("t_data", "Country,DealerCode,Dealer,callstatus,Enquiry_Type,CampaignSource,dataloaddate",
                country, code, dealer, status, enquiry, campaign, $"{Year}-{month:00}-10 11:00:00");
    }

    /// <summary>Calls a web method as the page's script does; only this class's countries' rows when none is chosen.</summary>
    string[] Call(string method, string month = "", string country = "", string dealer = "")
    {
        // An empty Month, Country or Dealer means no filter on that field, matching what the page
        // sends when nothing is chosen.
        string body = JsonSerializer.Serialize(new { Year = Year.ToString(), Month = month, Country = country, Dealer = dealer });
        var b = new Browser(site).Send(new HttpRequestMessage(HttpMethod.Post, site.BaseUrl + "DashBoard.aspx/" + method)
        { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
        // ASP.NET AJAX wraps a web method's return value in a "d" property. Here it is an array of
        // strings.
        var rows = JsonDocument.Parse(b.Html).RootElement.GetProperty("d").EnumerateArray().Select(e => e.GetString());
        // With no country chosen, rows of other tests' countries are dropped. With a country,
        // every row is kept, since funnel rows like "RECEIVED/4" name no country. Sorting makes
        // the comparison ignore the order the server returns.
        return rows.Where(r => country != "" || r.Contains("DASHLAND") || r.Contains("CHARTIA")).Order().ToArray();
    }

    /// <summary>
    /// Sorted with the same ordering as Call, so Assert.Equal compares the rows as a set.
    /// </summary>
    static string[] Sorted(params string[] rows) => rows.Order().ToArray();

    [Fact]
    public void WebMethodsCountTheLeadsOfTheYear()
    {
        // Dashland has three January leads (two from DSH-01, one from DSH-02) and one in February.
        // Chartia has one in each month.
        Assert.Equal(Sorted("JANUARY/DASHLAND/3", "JANUARY/CHARTIA/1", "FEBRUARY/DASHLAND/1", "FEBRUARY/CHARTIA/1"),
            Call("GetDataReceived"));
        // Contacted = every status but not called / no answer / switched off; the rate comes STR-padded to ten.
        Assert.Equal(Sorted("JANUARY/2/        67%/DASHLAND", "JANUARY/1/       100%/CHARTIA",
            "FEBRUARY/0/         0%/DASHLAND", "FEBRUARY/1/       100%/CHARTIA"), Call("GetDataConnected"));
        // The qualified counts (1, 1, 0, 1) must stay consistent with the contacted counts above;
        // the funnel assertion below reuses them.
        Assert.Equal(Sorted("JANUARY/1/DASHLAND", "JANUARY/1/CHARTIA", "FEBRUARY/0/DASHLAND", "FEBRUARY/1/CHARTIA"),
            Call("GetDataQualified"));
        // These counts cover all four Dashland leads: three Test Drive (two in January, one in
        // February) and one Brochure.
        Assert.Equal(Sorted("BROCHURE/1", "TEST DRIVE/3"), Call("GetDataenquiryQualified", country: "Dashland"));
        // Received 4 is all Dashland leads. Contacted 2 is January's 2 plus February's 0.
        // Qualified 1 matches the qualified counts above.
        Assert.Equal(Sorted("RECEIVED/4", "CONTACTED/2", "QUALIFIED/1"), Call("GetDataFunnel", country: "Dashland"));
        // Qualified leads with a campaign source only: the Dashland lead without one is left out.
        Assert.Equal(new[] { "QUALIFIED - SHOWROOM VISIT/1" }, Call("GetQualifiedReason", country: "Dashland"));
        Assert.Equal(Sorted("EMAIL/QAULIFIED/1", "EMAIL/OTHERS/1", "RADIO/OTHERS/1"), Call("GetleadbyCampaign", country: "Dashland"));
    }

    [Fact]
    public void MonthAndCountryNarrowTheCounts()
    {
        Assert.Equal(Sorted("JANUARY/DASHLAND/3", "JANUARY/CHARTIA/1"), Call("GetDataReceived", month: "1"));
        Assert.Equal(Sorted("JANUARY/CHARTIA/1", "FEBRUARY/CHARTIA/1"), Call("GetDataReceived", country: "Chartia"));
        // The positional arguments are month 2 and Dashland. The only such lead is DSH-02's status
        // 2, which earlier counts as neither contacted nor qualified.
        Assert.Equal(Sorted("RECEIVED/1", "CONTACTED/0", "QUALIFIED/0"), Call("GetDataFunnel", "2", "Dashland"));
    }

    [Fact]
    public void DealerFilterWorksWithTheFirstListAndTheOneACountryLoads()
    {
        var page = new Browser(site).Get("DashBoard.aspx");
        // Before any country is chosen, the dealer list uses the code as both value and text.
        var first = page.Options("ddlDealer");
        Assert.Contains(("DSH-02", "DSH-02"), first);
        Assert.Contains(("CHT-01", "CHT-01"), first);
        // DSH-02 has one lead in each month, status 13 in January and status 2 in February.
        Assert.Equal(Sorted("JANUARY/DASHLAND/1", "FEBRUARY/DASHLAND/1"), Call("GetDataReceived", dealer: "DSH-02"));

        // Choosing a country posts back and reloads ddlDealer with a blank "Dealer" entry. Then
        // come that country's dealers, named by dealer name and valued by code, in the order
        // asserted below.
        page.Post("target:ddlCountry", ("ddlCountry", "Dashland"));
        var dealers = page.Options("ddlDealer");
        Assert.Equal(new[] { ("", "Dealer"), ("DSH-02", "Dash Cars"), ("DSH-01", "Dash Motors") }, dealers);
        string motors = dealers.Single(d => d.text == "Dash Motors").value;
        // Dash Motors (DSH-01) has both remaining January Dashland leads, statuses 3 and 5.
        Assert.Equal(new[] { "JANUARY/DASHLAND/2" }, Call("GetDataReceived", country: "Dashland", dealer: motors));
        // Of the two Dash Motors leads, only the Email one yields a row; the lead with an empty
        // campaign source gives none.
        Assert.Equal(new[] { "EMAIL/QAULIFIED/1" }, Call("GetleadbyCampaign", country: "Dashland", dealer: motors));
    }

    [Fact]
    public void YearListsItsMonths()
    {
        var page = new Browser(site).Get("DashBoard.aspx");
        var years = page.Options("ddlYear");
        // The year list starts at 2020 and opens on the current year.
        Assert.Equal(Year.ToString(), page.Value("ddlYear"));
        Assert.Equal(("2020", "2020"), years[0]);
        var months = page.Options("ddlMonth");
        // The month list has the blank "Month" entry plus January through the current month. In
        // May that is 1 + 5 = 6 options, and the last is ("5", "May") in invariant-culture
        // English.
        Assert.Equal(DateTime.Now.Month + 1, months.Count);
        Assert.Equal(("", "Month"), months[0]);
        Assert.Equal((DateTime.Now.Month.ToString(), CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month)), months[^1]);

        page.Post("target:ddlYear", ("ddlYear", "2021"));
        Assert.Equal("2021", page.Value("ddlYear"));
        months = page.Options("ddlMonth");
        // A past year lists all twelve months, so the count is 13 with the blank entry.
        Assert.Equal(13, months.Count);
        Assert.Equal(("12", "December"), months[^1]);
    }
}
