// Stand-in for Microsoft SQL Server (TDS over TCP, executing through SQLite), because SQL Server
// cannot be had on these Linux machines. This file runs translated T-SQL on the SQLite database:
// batches, stored procedures (kept in the table __procs) and the T-SQL functions it needs.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer;

sealed class Session { public bool NoCount; }

sealed class Engine
{
    readonly SqliteConnection db;
    /// <summary>
    /// All SQL requests from every connection run one after another on a single SQLite connection,
    /// unlike SQL Server, which runs sessions concurrently.
    /// </summary>
    public readonly object Gate = new();   // one SQLite connection, one request at a time
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Engine(string path, string schemaFile)
    {
        bool fresh = !File.Exists(path);
        db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        db.Open();
        Register();
        if (!fresh) return;
        int n = 0;
        try
        {
            Scalar("CREATE TABLE __procs (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)");
            Scalar("BEGIN");
            foreach (var b in Regex.Split(File.ReadAllText(schemaFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                n++;
                RunBatch(b, null, new Session(), new Tds(true), false);
            }
            Scalar("COMMIT");
        }
        catch (Exception e)
        {
            db.Close();
            File.Delete(path);
            throw new Exception($"{schemaFile}, batch {n} (GO-separated): {e.Message}");
        }
    }

    object Scalar(string sql)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        return c.ExecuteScalar();
    }

    public void RunBatch(string text, Dictionary<string, object> prm, Session s, Tds o, bool inProc)
    {
        var t = Translator.Lex(text);
        if (t.Count > 2 && t[0].IsWord("create") && (t[1].IsWord("proc") || t[1].IsWord("procedure")))
        {
            CreateProc(text, t);
            o.Done(inProc ? Tds.DONEINPROC : Tds.DONE, 0, 0, 0);
            return;
        }
        var stmts = t.Count > 1 && t[0].IsWord("create") && t[1].IsWord("view") ? new List<List<Tok>> { t } : Translator.Split(t);
        foreach (var st in stmts)
        {
            if (st.Count > 1 && st[0].IsWord("set") && st[1].IsWord("nocount")) { s.NoCount = st.Count > 2 && st[2].IsWord("on"); continue; }
            Exec(Translator.Translate(st), prm, s, o, inProc);
        }
    }

    void Exec(string sql, Dictionary<string, object> prm, Session s, Tds o, bool inProc)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        if (prm != null)
            foreach (var (k, v) in prm)
                if (sql.Contains(k)) cmd.Parameters.AddWithValue(k, v ?? DBNull.Value);
        long count;
        using (var r = cmd.ExecuteReader())
        {
            if (r.FieldCount > 0)
            {
                var names = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray();
                var rows = new List<object[]>();
                while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
                o.Result(names, rows);
                count = rows.Count;
            }
            else { r.Close(); count = r.RecordsAffected; }
        }
        string verb = sql.TrimStart().Split(' ', 2)[0].ToLowerInvariant();
        ushort cur = verb switch { "select" => 0xC1, "insert" => 0xC3, "delete" => 0xC4, "update" => 0xC5, _ => 0 };
        o.Done(inProc ? Tds.DONEINPROC : Tds.DONE, (ushort)(cur != 0 && !s.NoCount ? Tds.COUNT : 0), cur, Math.Max(count, 0));
    }

    // CREATE PROC[EDURE] name @p type [= default], ... AS [BEGIN] body [END]
    void CreateProc(string text, List<Tok> t)
    {
        t = new List<Tok>(t);
        Translator.DropPrefixes(t);
        int d = 0, asAt = -1;
        for (int i = 3; i < t.Count && asAt < 0; i++)
        {
            if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--;
            else if (d == 0 && t[i].IsWord("as")) asAt = i;
        }
        if (asAt < 0) throw new Exception("CREATE PROCEDURE without AS");
        var decl = t.GetRange(3, asAt - 3);
        var lines = new List<string>(); var piece = new List<Tok>();
        d = 0;
        foreach (var x in decl.Append(new Tok(Kind.Op, ",")))
        {
            if (x.Is("(")) d++; else if (x.Is(")")) d--;
            if (d > 0 || !x.Is(",")) { piece.Add(x); continue; }
            if (piece.Count == 0 || piece[0].Kind != Kind.Param) throw new Exception("bad parameter list in CREATE PROCEDURE");
            int eq = piece.FindIndex(p => p.Is("="));
            var def = eq < 0 ? null : piece.Skip(eq + 1).ToList();
            lines.Add(piece[0].ToString() + (def == null ? "" : "=" + Translator.Translate(def)));
            piece.Clear();
        }
        int bs = asAt + 1, be = t.Count - 1;
        while (be > bs && t[be].Is(";")) be--;
        if (bs < be && t[bs].IsWord("begin") && t[be].IsWord("end")) { bs++; be--; }
        string body = bs <= be ? text[t[bs].Start..(be + 1 < t.Count ? t[be + 1].Start : text.Length)] : "";
        using var c = db.CreateCommand();
        c.CommandText = "INSERT INTO __procs (name, params, body) VALUES (@n, @p, @b)";
        c.Parameters.AddWithValue("@n", t[2].Text);
        c.Parameters.AddWithValue("@p", string.Join("\n", lines));
        c.Parameters.AddWithValue("@b", body);
        c.ExecuteNonQuery();
    }

    public void RunProc(string name, Dictionary<string, object> prm, Session s, Tds o)
    {
        var nt = Translator.Lex(name);
        Translator.DropPrefixes(nt);
        name = nt.Count > 0 ? nt[^1].Text : name;
        string ps, body;
        using (var c = db.CreateCommand())
        {
            c.CommandText = "SELECT params, body FROM __procs WHERE name = @n";
            c.Parameters.AddWithValue("@n", name);
            using var r = c.ExecuteReader();
            if (!r.Read()) throw new Exception($"Could not find stored procedure '{name}'.");
            ps = r.GetString(0); body = r.GetString(1);
        }
        var args = new Dictionary<string, object>();
        foreach (var line in ps.Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = line.IndexOf('=');
            string pn = eq < 0 ? line : line[..eq];
            // A procedure parameter that the call leaves out and that has no default becomes NULL
            // here, while SQL Server stops with an error for a missing parameter.
            args[pn] = prm.TryGetValue(pn, out var v) ? v : eq < 0 ? null : Scalar("SELECT " + line[(eq + 1)..]);
        }
        RunBatch(body, args, new Session { NoCount = s.NoCount }, o, true);
    }

    // ---- T-SQL functions ----
    void Register()
    {
        db.CreateFunction<object, object>("month", x => Date(x)?.Month);
        db.CreateFunction<object, object>("year", x => Date(x)?.Year);
        db.CreateFunction<object, object>("todate", x => Date(x)?.ToString("yyyy-MM-dd"));
        db.CreateFunction<object, object, object>("left", (x, n) => x is null or DBNull ? null : Cut(x, n, true));
        db.CreateFunction<object, object, object>("right", (x, n) => x is null or DBNull ? null : Cut(x, n, false));
        db.CreateFunction<object, object>("str", Str);
    }

    static string Text(object x) => Convert.ToString(x, Inv);

    static string Cut(object x, object n, bool left)
    {
        // A negative length is taken as zero, so LEFT or RIGHT gives an empty string, whereas SQL
        // Server raises an invalid length error.
        string s = Text(x); int k = Math.Max(0, Convert.ToInt32(n, Inv));
        return k >= s.Length ? s : left ? s[..k] : s[^k..];
    }

    // T-SQL STR(x): width 10, rounded to a whole number, right-aligned, '*'s when too wide
    static object Str(object x)
    {
        if (x is null or DBNull) return null;
        string s = Math.Round(Convert.ToDouble(x, Inv), MidpointRounding.AwayFromZero).ToString("F0", Inv);
        return s.Length > 10 ? new string('*', 10) : s.PadLeft(10);
    }

    static readonly string[] Formats = {
        "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
        "yyyyMMdd", "M/d/yyyy", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt", "M/d/yyyy H:mm:ss", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss.FFF" };

    // dates as SQL Server (us_english) reads them; '' is 1900-01-01
    static DateTime? Date(object x)
    {
        if (x is null or DBNull) return null;
        if (x is long or double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(x, Inv));
        string s = Text(x).Trim();
        if (s == "") return new DateTime(1900, 1, 1);
        if (DateTime.TryParseExact(s, Formats, Inv, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
        throw new Exception("Conversion failed when converting date and/or time from character string.");
    }
}
