// Stand-in for Microsoft SQL Server (TDS over TCP, executing through SQLite), because SQL Server
// cannot be had on these Linux machines. This file turns the T-SQL this project uses into SQLite SQL:
// exactly the constructs that the project's code and db/LANRERIA.sql use, nothing more.
using System.Text;

namespace SqlServer;

/// <summary>
/// Lex cuts the text into tokens that keep their source span, Split groups the tokens into
/// statements, and Translate rewrites one statement at a time. Emit then joins the tokens again,
/// putting a space only where the source had a gap or a token is newly made.
/// </summary>
enum Kind { Word, Quoted, Str, Num, Param, Op, Raw }

sealed class Tok
{
    public Kind Kind; public string Text; public int Start = -1, End = -1;   // text is unquoted for Str/Quoted; Start..End is the source span
    public Tok(Kind kind, string text, int start = -1, int end = -1) { Kind = kind; Text = text; Start = start; End = end; }
    public bool IsWord(string w) => Kind == Kind.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool Is(string op) => Kind == Kind.Op && Text == op;
    public bool Name => Kind == Kind.Word || Kind == Kind.Quoted;
    public override string ToString() => Kind switch
    {
        Kind.Str => "'" + Text.Replace("'", "''") + "'",
        Kind.Quoted => Text.Contains(']') ? "\"" + Text.Replace("\"", "\"\"") + "\"" : "[" + Text + "]",
        Kind.Param => Text.ToLowerInvariant(),          // parameter names match case-insensitively
        _ => Text
    };
}

static class Translator
{
    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c;
                var sb = new StringBuilder(); i++;
                while (i < n)
                {
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(c == '\'' ? Kind.Str : Kind.Quoted, sb.ToString(), st, i));
            }
            else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || "_@#$".Contains(s[i]))) i++;
                r.Add(new Tok(c == '@' ? Kind.Param : Kind.Word, s[st..i], st, i));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                r.Add(new Tok(Kind.Num, s[st..i], st, i));
            }
            else
            {
                i++;
                if (i < n && ((c == '<' && (s[i] == '=' || s[i] == '>')) || ((c == '>' || c == '!') && s[i] == '=') || (c == '|' && s[i] == '|'))) i++;
                r.Add(new Tok(Kind.Op, s[st..i], st, i));
            }
        }
        return r;
    }

    // T-SQL needs no ';' between statements: a new one starts at INSERT/UPDATE/DELETE/CREATE,
    // at SET NOCOUNT and at a SELECT that does not continue an INSERT ... SELECT or a UNION.
    public static List<List<Tok>> Split(List<Tok> t)
    {
        var res = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0;
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.Is("(")) depth++; else if (x.Is(")")) depth--;
            if (depth == 0 && x.Is(";")) { if (cur.Count > 0) res.Add(cur); cur = new List<Tok>(); continue; }
            if (depth == 0 && cur.Count > 0 && StartsStatement(cur, t, i)) { res.Add(cur); cur = new List<Tok>(); }
            cur.Add(x);
        }
        if (cur.Count > 0) res.Add(cur);
        return res;
    }

    static bool StartsStatement(List<Tok> cur, List<Tok> t, int i)
    {
        var x = t[i];
        if (x.IsWord("insert") || x.IsWord("update") || x.IsWord("delete") || x.IsWord("create")) return true;
        if (x.IsWord("set")) return i + 1 < t.Count && t[i + 1].IsWord("nocount");
        if (!x.IsWord("select")) return false;
        var prev = cur[^1];
        if (prev.IsWord("union") || prev.IsWord("all") || prev.IsWord("except") || prev.IsWord("intersect")) return false;
        return !(cur[0].IsWord("insert") && !cur.Any(c => c.IsWord("values") || c.IsWord("select")));
    }

    static int Match(List<Tok> t, int open)
    {
        for (int d = 0, i = open; i < t.Count; i++)
        {
            if (t[i].Is("(")) d++;
            else if (t[i].Is(")") && --d == 0) return i;
        }
        return t.Count - 1;
    }

    static int MatchBack(List<Tok> t, int close)
    {
        for (int d = 0, i = close; i >= 0; i--)
        {
            if (t[i].Is(")")) d++;
            else if (t[i].Is("(") && --d == 0) return i;
        }
        return 0;
    }

    // [db].[dbo].[X], [a].[b].[X], dbo.X -> X
    public static void DropPrefixes(List<Tok> t)
    {
        for (int i = 0; i + 2 < t.Count; i++)
        {
            if ((i > 0 && t[i - 1].Is(".")) || !t[i].Name || !t[i + 1].Is(".") || !t[i + 2].Name) continue;
            if (t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase)) t.RemoveRange(i, 2);
            else if (i + 4 < t.Count && t[i + 3].Is(".") && t[i + 4].Name) t.RemoveRange(i, 4);
        }
    }

    static readonly string[] StringFuncs = { "str", "left", "right" };

    public static string Translate(List<Tok> src)
    {
        var t = new List<Tok>(src);
        DropPrefixes(t);
        // functions
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if (t[i].Kind != Kind.Word || !t[i + 1].Is("(")) continue;
            // SQLite's datetime('now','localtime') gives text with whole seconds, unlike SQL
            // Server's GETDATE, which returns a datetime value that carries fractions of a second.
            if (t[i].IsWord("getdate") && i + 2 < t.Count && t[i + 2].Is(")"))
            { t.RemoveRange(i, 3); t.Insert(i, new Tok(Kind.Raw, "(datetime('now','localtime'))")); }
            else if (t[i].IsWord("isnull")) t[i] = new Tok(Kind.Word, "ifnull");
            else if (t[i].IsWord("cast"))
            {
                int m = Match(t, i + 1);
                if (m >= 3 && t[m - 1].IsWord("date") && t[m - 2].IsWord("as")) { t.RemoveRange(m - 2, 2); t[i] = new Tok(Kind.Word, "todate"); }
            }
        }
        if (t.Count > 2 && t[0].IsWord("create") && t[1].IsWord("table")) t = FixTable(t);
        Concat(t);
        return Emit(Top(t));
    }

    // '+' beside a string literal (or a string function's result) is concatenation: '||', and so is
    // every '+' of the same chain (a + b + 'x').
    static void Concat(List<Tok> t)
    {
        var plus = new List<(int at, int ls, int re, bool str)>();
        for (int i = 1; i + 1 < t.Count; i++)
        {
            if (!t[i].Is("+")) continue;
            var (ls, lstr) = LeftOperand(t, i - 1);
            if (ls < 0) continue;
            var (re, rstr) = RightOperand(t, i + 1);
            if (re < 0) continue;
            plus.Add((i, ls, re, lstr || rstr));
        }
        for (int a = 0; a < plus.Count;)
        {
            int b = a;
            while (b + 1 < plus.Count && plus[b].re + 1 == plus[b + 1].at) b++;
            if (plus.Skip(a).Take(b - a + 1).Any(p => p.str))
                for (int k = a; k <= b; k++) t[plus[k].at] = new Tok(Kind.Op, "||");
            a = b + 1;
        }
    }

    static bool IsFunc(Tok f) => f.Kind == Kind.Word && StringFuncs.Any(f.IsWord);

    static (int, bool) LeftOperand(List<Tok> t, int e)
    {
        var x = t[e];
        if (x.Is(")"))
        {
            int o = MatchBack(t, e);
            if (o > 0 && t[o - 1].Kind == Kind.Word) return (o - 1, IsFunc(t[o - 1]));
            return (o, false);
        }
        if (x.Kind == Kind.Str) return (e, true);
        if (x.Kind is Kind.Num or Kind.Param or Kind.Raw) return (e, false);
        if (x.Name) return (e >= 2 && t[e - 1].Is(".") ? e - 2 : e, false);
        return (-1, false);
    }

    static (int, bool) RightOperand(List<Tok> t, int s)
    {
        var x = t[s];
        if (x.Kind == Kind.Word && s + 1 < t.Count && t[s + 1].Is("(")) return (Match(t, s + 1), IsFunc(x));
        if (x.Is("(")) return (Match(t, s), false);
        if (x.Kind == Kind.Str) return (s, true);
        if (x.Kind is Kind.Num or Kind.Param or Kind.Raw) return (s, false);
        if (x.Name) return (s + 2 < t.Count && t[s + 1].Is(".") ? s + 2 : s, false);
        return (-1, false);
    }

    // SELECT [DISTINCT] TOP n ... -> SELECT ... LIMIT n at the end of the statement
    static List<Tok> Top(List<Tok> t)
    {
        // Only the first TOP is rewritten, with the next token as its count and LIMIT at the very
        // end of the statement, so TOP (n), or a TOP inside a subquery, does not behave as it does
        // in SQL Server.
        int i = t.FindIndex(x => x.IsWord("top"));
        if (i < 1 || i + 1 >= t.Count || !(t[i - 1].IsWord("select") || t[i - 1].IsWord("distinct"))) return t;
        var o = new List<Tok>(t);
        var n = o[i + 1];
        o.RemoveRange(i, 2);
        o.Add(new Tok(Kind.Word, "LIMIT")); o.Add(new Tok(Kind.Raw, n.ToString()));
        return o;
    }

    static readonly string[] TextTypes = { "char", "varchar", "nchar", "nvarchar", "text", "ntext" };

    // CREATE TABLE: the IDENTITY column becomes INTEGER PRIMARY KEY AUTOINCREMENT, text columns get COLLATE NOCASE.
    static List<Tok> FixTable(List<Tok> t)
    {
        int open = t.FindIndex(x => x.Is("(")), close = Match(t, open);
        var o = t.GetRange(0, open + 1); var cur = new List<Tok>();
        for (int i = open + 1, d = 0; i <= close; i++)
        {
            if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--;
            if (d > 0 || (d == 0 && !t[i].Is(","))) { cur.Add(t[i]); continue; }
            o.AddRange(Column(cur)); o.Add(t[i]); cur = new List<Tok>();
        }
        o.AddRange(t.Skip(close + 1));
        return o;
    }

    // name type[(n)] [IDENTITY(1,1) PRIMARY KEY] [DEFAULT ...]
    static List<Tok> Column(List<Tok> it)
    {
        // The seed and step of IDENTITY are dropped along with the declared type, so numbering
        // starts at 1 and steps by 1, unlike SQL Server's IDENTITY(seed, increment).
        if (it.Any(x => x.IsWord("identity"))) return new List<Tok> { it[0], new Tok(Kind.Raw, "INTEGER PRIMARY KEY AUTOINCREMENT") };
        // SQLite's NOCASE folds only ASCII letters, unlike SQL Server's usual case-insensitive
        // collations.
        if (TextTypes.Any(it[1].IsWord)) it.Insert(it.Count > 2 && it[2].Is("(") ? Match(it, 2) + 1 : 2, new Tok(Kind.Raw, "COLLATE NOCASE"));
        return it;
    }

    // keeps the source's spacing where tokens were adjacent (so SQLite names columns like "count(*)")
    public static string Emit(IEnumerable<Tok> t)
    {
        var sb = new StringBuilder(); Tok prev = null;
        foreach (var x in t)
        {
            if (prev != null && (prev.End < 0 || x.Start != prev.End)) sb.Append(' ');
            sb.Append(x); prev = x;
        }
        return sb.ToString();
    }
}
