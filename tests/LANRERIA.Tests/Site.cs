// Test helpers: Site starts the program with start.sh on free ports and a fresh database file;
// Browser drives its pages over HTTP as a browser does (cookies, view state, postbacks).
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace LANRERIA.Tests;

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

public class Site : IDisposable
{
    public readonly string BaseUrl, DbFile;
    readonly Process process;

    public Site()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
        string run = Directory.CreateTempSubdirectory("lanreria-").FullName;
        DbFile = Path.Combine(run, "LANRERIA.db");
        int port = FreePort();
        BaseUrl = "http://127.0.0.1:" + port + "/";
        var start = new ProcessStartInfo("bash", Path.Combine(root, "start.sh")) { RedirectStandardOutput = true };
        start.Environment["PORT"] = port.ToString();
        start.Environment["FCGI_PORT"] = FreePort().ToString();
        start.Environment["SQL_PORT"] = FreePort().ToString();
        start.Environment["RUN_DIR"] = run;
        start.Environment["NO_BUILD"] = "1";
        process = Process.Start(start);
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("is running at")) { }
        if (line == null) throw new Exception("start.sh ended before the program ran");
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs SQL straight on the database file; returns the first column of the first row.</summary>
    public object Sql(string sql, params object[] values)
    {
        using var con = new SqliteConnection("Data Source=" + DbFile);
        con.Open();
        using var cmd = new SqliteCommand(sql, con);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("$" + (i + 1), values[i] ?? DBNull.Value);
        return cmd.ExecuteScalar();
    }

    /// <summary>Inserts a row and returns its srno.</summary>
    public int Insert(string table, string columns, params object[] values)
    {
        string names = string.Join(",", values.Select((v, i) => "$" + (i + 1)));
        return Convert.ToInt32(Sql("insert into " + table + " (" + columns + ") values (" + names + "); select last_insert_rowid()", values));
    }

    public int Agent(string name) =>
        Insert("t_user", "UserName,Password,IsActive,fullname,type,NGUCC,toassign", name, "pw", "Y", name + " Agent", "agent", name + "-ngucc", "");

    public void Dispose()
    {
        Process.Start("kill", "-TERM " + process.Id).WaitForExit();
        process.WaitForExit(30000);
    }
}

public class Browser
{
    readonly string baseUrl;
    readonly HttpClient client;
    public string Html { get; private set; }
    public string Url { get; private set; }
    public HttpResponseMessage Response { get; private set; }

    public Browser(Site site)
    {
        baseUrl = site.BaseUrl;
        client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
        { Timeout = TimeSpan.FromMinutes(3) };
    }

    /// <summary>Where the last answer redirected to, or null.</summary>
    public string Location => Response.Headers.Location?.ToString();

    public Browser Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(baseUrl), path)));

    public Browser Follow() => Get(Location);

    /// <summary>Posts the page's form back with its current values, the given changes and the clicked
    /// button (a name) or event target (a name starting with "target:").</summary>
    public Browser Post(string clicked, params (string name, string value)[] changes)
    {
        var fields = Fields();
        foreach (var (name, value) in changes) fields[Name(name)] = value;
        if (clicked.StartsWith("target:")) fields["__EVENTTARGET"] = Name(clicked.Substring(7));
        else fields[Name(clicked)] = "x";
        string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Url), action)) { Content = new FormUrlEncodedContent(fields) });
    }

    public Browser Send(HttpRequestMessage request)
    {
        Response = client.Send(request);
        Url = request.RequestUri.ToString();
        Html = Response.Content.ReadAsStringAsync().Result;
        return this;
    }

    /// <summary>The full name of a control (input name or postback target) that ends with the given ID.</summary>
    public string Name(string id) =>
        Regex.Matches(Html, "name=\"([^\"]*)\"|__doPostBack\\(&#39;([^&]*)&#39;").Select(m => m.Groups[1].Value + m.Groups[2].Value)
            .FirstOrDefault(n => n == id || n.EndsWith("$" + id)) ?? id;

    /// <summary>The form's current values: hidden and text inputs, checked boxes, selected options, text areas.</summary>
    public Dictionary<string, string> Fields()
    {
        var fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
            if (name == null || type == "submit" || type == "image" || type == "file") continue;
            if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
            fields[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option[^>]*>");
            var chosen = options.FirstOrDefault(o => o.Value.Contains("selected")) ?? options.FirstOrDefault();
            if (chosen != null) fields[m.Groups[1].Value] = Attr(chosen.Value, "value");
        }
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
        return fields;
    }

    static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>The text of the element with the given ID (labels, spans).</summary>
    public string Text(string id) =>
        WebUtility.HtmlDecode(Regex.Match(Html, "id=\"(?:\\w+_)?" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);

    /// <summary>The options (value, text) of the drop-down with the given ID.</summary>
    public List<(string value, string text)> Options(string id) =>
        Regex.Matches(Regex.Match(Html, "<select[^>]*id=\"(?:\\w+_)?" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value,
            "<option[^>]*>([^<]*)<").Select(m => (Attr(m.Value, "value"), WebUtility.HtmlDecode(m.Groups[1].Value))).ToList();

    /// <summary>The value of the input (or the selected option) with the given ID.</summary>
    public string Value(string id) => Fields().GetValueOrDefault(Name(id));

    public Browser Login(string user, string password) =>
        Get("login.aspx").Post("btnLogin", ("txtusrName", user), ("txtPwd", password));
}
