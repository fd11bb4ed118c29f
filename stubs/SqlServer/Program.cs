// Stand-in for Microsoft SQL Server (TDS over TCP, executing through SQLite), because SQL Server
// cannot be had on these Linux machines. This file is the TDS 7.x side ([MS-TDS]): PRELOGIN, LOGIN7,
// SQLBatch, RPC (sp_executesql and procedures by name), ATTENTION; results as TDS tokens.
// Usage: dotnet SqlServer.dll <port> <database file> <schema .sql file>
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3) { Console.Error.WriteLine("usage: SqlServer <port> <database file> <schema .sql file>"); return 2; }
        Engine engine;
        try { engine = new Engine(args[1], args[2]); }
        catch (Exception e) { Console.Error.WriteLine("cannot create the database: " + e.Message); return 1; }
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{args[0]}");
        Console.Out.Flush();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Conn(client, engine).Run()) { IsBackground = true }.Start();
        }
    }
}

// A response under construction: TDS tokens in a buffer, sent as packets of the agreed size.
sealed class Tds
{
    public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    public const ushort MORE = 1, ERROR = 2, COUNT = 0x10, ATTN = 0x20;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream ms = new();
    readonly BinaryWriter w;
    readonly bool v72;
    long lastDone = -1;

    public Tds(bool v72) { this.v72 = v72; w = new BinaryWriter(ms, Encoding.Unicode); }

    public void B(byte b) => w.Write(b);
    public void U16(int v) => w.Write((ushort)v);
    public void I32(int v) => w.Write(v);
    public void Raw(byte[] b) => w.Write(b);
    public void BVar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    // every DONE is written with MORE; Finish clears it on the last one
    public void Done(byte token, ushort status, ushort cmd, long count)
    {
        lastDone = ms.Position;
        w.Write(token); w.Write((ushort)(status | MORE)); w.Write(cmd);
        if (v72) w.Write(count); else w.Write((int)count);
    }

    public void Error(string msg)
    {
        const string server = "LANRERIA";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + (v72 ? 4 : 2)));
        // Every error goes out as number 50000, state 1, severity 16, whatever went wrong, whereas
        // SQL Server reports the specific error number and severity.
        w.Write(50000); w.Write((byte)1); w.Write((byte)16);
        UsVar(msg); BVar(server); BVar("");
        if (v72) w.Write(1); else w.Write((ushort)1);
    }

    public void EnvChange(byte type, string now, string old)
    {
        B(0xE3); U16(1 + 1 + now.Length * 2 + 1 + old.Length * 2); B(type); BVar(now); BVar(old);
    }

    public void CollationChange() { B(0xE3); U16(8); B(7); B(5); Raw(Collation); B(0); }

    enum Col { NVarChar, NVarCharMax, Int4, Int8, Float }

    /// <summary>
    /// Column types are guessed from the values in this result, not taken from declared types as
    /// SQL Server does: an all-NULL column becomes nvarchar, integer columns int or bigint by
    /// range, other numbers float, and anything else nvarchar, or nvarchar(max) past 4000
    /// characters.
    /// </summary>
    public void Result(string[] names, List<object[]> rows)
    {
        var kinds = new Col[names.Length];
        for (int c = 0; c < names.Length; c++)
        {
            bool any = false, ints = true, nums = true, fit = true; int len = 0;
            foreach (var row in rows)
            {
                var v = row[c];
                if (v is null or DBNull) continue;
                any = true;
                if (v is long l) fit &= l is >= int.MinValue and <= int.MaxValue;
                else if (v is double) ints = false;
                else { ints = nums = false; len = Math.Max(len, Text(v).Length); }
            }
            kinds[c] = !any ? Col.NVarChar : ints ? (fit ? Col.Int4 : Col.Int8) : nums ? Col.Float : len > 4000 ? Col.NVarCharMax : Col.NVarChar;
        }
        B(0x81); U16(names.Length);
        for (int c = 0; c < names.Length; c++)
        {
            if (v72) I32(0); else U16(0);   // user type
            U16(1);                          // flags: nullable
            switch (kinds[c])
            {
                case Col.Int4: B(0x26); B(4); break;
                case Col.Int8: B(0x26); B(8); break;
                case Col.Float: B(0x6D); B(8); break;
                default: B(0xE7); U16(kinds[c] == Col.NVarChar ? 8000 : 0xFFFF); Raw(Collation); break;
            }
            BVar(names[c]);
        }
        foreach (var row in rows)
        {
            B(0xD1);
            for (int c = 0; c < names.Length; c++)
            {
                var v = row[c];
                bool nul = v is null or DBNull;
                switch (kinds[c])
                {
                    case Col.Int4: if (nul) B(0); else { B(4); w.Write((int)(long)v); } break;
                    case Col.Int8: if (nul) B(0); else { B(8); w.Write((long)v); } break;
                    case Col.Float: if (nul) B(0); else { B(8); w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture)); } break;
                    case Col.NVarChar:
                        if (nul) U16(0xFFFF); else { var b = Encoding.Unicode.GetBytes(Text(v)); U16(b.Length); Raw(b); }
                        break;
                    default:
                        if (nul) { w.Write(ulong.MaxValue); break; }
                        var bytes = Encoding.Unicode.GetBytes(Text(v));
                        w.Write((ulong)bytes.Length);
                        if (bytes.Length > 0) { w.Write(bytes.Length); Raw(bytes); }
                        w.Write(0);
                        break;
                }
            }
        }
    }

    static string Text(object v) => v switch
    {
        byte[] b => Encoding.UTF8.GetString(b),
        double d => d.ToString("R", CultureInfo.InvariantCulture),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };

    public void Send(Stream s, int packetSize, bool finish = true)
    {
        if (finish)
        {
            if (lastDone < 0) Done(DONE, 0, 0, 0);
            w.Flush();
            var buf0 = ms.GetBuffer();
            buf0[lastDone + 1] &= unchecked((byte)~MORE);
        }
        w.Flush();
        var data = ms.ToArray();
        int body = packetSize - 8, id = 1;
        for (int off = 0; off == 0 || off < data.Length; off += body)
        {
            int n = Math.Min(body, data.Length - off);
            var pk = new byte[n + 8];
            pk[0] = 4; pk[1] = (byte)(off + n >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(pk.AsSpan(2), (ushort)(n + 8));
            pk[6] = (byte)id++;
            Array.Copy(data, off, pk, 8, n);
            s.Write(pk);
        }
        s.Flush();
    }
}

// One client connection: reads messages, answers each one.
sealed class Conn
{
    readonly TcpClient client;
    readonly Engine engine;
    readonly Session session = new();
    int packetSize = 4096;
    uint tdsVersion = 0x74000004;
    bool V72 => tdsVersion >> 24 >= 0x72;

    public Conn(TcpClient c, Engine e) { client = c; engine = e; }

    public void Run()
    {
        using var _ = client;
        var s = client.GetStream();
        try
        {
            while (Read(s) is var (type, reset, data) && data != null)
            {
                if (reset) session.NoCount = false;
                var o = new Tds(V72);
                switch (type)
                {
                    // PRELOGIN answers that encryption is not supported, so a client that requires
                    // TLS cannot connect, unlike SQL Server, which can encrypt.
                    case 0x12: PreLogin(o); o.Send(s, 4096, false); continue;
                    case 0x10: Login(data, o); break;
                    case 0x01: Guarded(o, Tds.DONE, () => Batch(data, o)); break;
                    case 0x03: Rpc(data, o); break;
                    // Attention only writes a DONE with the attention flag; since each connection
                    // handles its messages one at a time, a running batch has already finished and
                    // nothing is cancelled, unlike SQL Server.
                    case 0x06: o.Done(Tds.DONE, Tds.ATTN, 0, 0); break;
                    default: o.Error($"unsupported TDS message type {type}"); o.Done(Tds.DONE, Tds.ERROR, 0, 0); break;
                }
                o.Send(s, packetSize);
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("connection error: " + e); }
    }

    static (byte, bool, byte[]) Read(Stream s)
    {
        var ms = new MemoryStream(); var h = new byte[8]; byte type = 0; bool reset = false, first = true;
        while (true)
        {
            if (!Fill(s, h)) return (0, false, null);
            if (first) { type = h[0]; reset = (h[1] & 0x18) != 0; first = false; }
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2)) - 8];
            if (!Fill(s, body)) return (0, false, null);
            ms.Write(body);
            if ((h[1] & 1) != 0) return (type, reset, ms.ToArray());
        }
    }

    static bool Fill(Stream s, byte[] b)
    {
        for (int off = 0, n; off < b.Length; off += n)
            if ((n = s.Read(b, off, b.Length - off)) <= 0) return false;
        return true;
    }

    static void PreLogin(Tds o)
    {
        // options: VERSION (6 bytes), ENCRYPTION = NOT_SUP, INSTOPT, THREADID (empty), MARS = off
        byte[] head = { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF };
        o.Raw(head);
        o.Raw(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }); o.B(2); o.B(0); o.B(0);
    }

    /// <summary>
    /// Any login is accepted: the user name and password are never read, unlike SQL Server, which
    /// checks them.
    /// </summary>
    void Login(byte[] d, Tds o)
    {
        tdsVersion = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4));
        int want = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        if (want >= 512 && want <= 32767) packetSize = want;
        const string prog = "SQL Server stand-in";
        o.B(0xAD); o.U16(1 + 4 + 1 + prog.Length * 2 + 4); o.B(1);
        var ver = new byte[4]; BinaryPrimitives.WriteUInt32BigEndian(ver, tdsVersion); o.Raw(ver);
        o.BVar(prog); o.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
        // The database is always reported as LANRERIA and the language as us_english, whatever the
        // login asks for.
        o.EnvChange(1, "LANRERIA", "master");
        o.CollationChange();
        o.EnvChange(2, "us_english", "");
        o.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
        o.Done(Tds.DONE, 0, 0, 0);
    }

    // runs one request on the database; an error goes to the client as an ERROR token and a DONE of the given kind
    void Guarded(Tds o, byte done, Action a)
    {
        try { lock (engine.Gate) a(); }
        catch (Exception e)
        {
            Console.Error.WriteLine("sql error: " + e.Message);
            o.Error(e.Message);
            o.Done(done, Tds.ERROR, 0, 0);
        }
    }

    int Headers(byte[] d) => V72 ? BinaryPrimitives.ReadInt32LittleEndian(d) : 0;

    void Batch(byte[] d, Tds o)
    {
        int p = Headers(d);
        engine.RunBatch(Encoding.Unicode.GetString(d, p, d.Length - p), null, session, o, false);
    }

    static Dictionary<string, object> Dict(IEnumerable<(string, object)> prm)
    {
        var r = new Dictionary<string, object>();
        foreach (var (k, v) in prm) r[k] = v;
        return r;
    }

    void Rpc(byte[] d, Tds o)
    {
        int p = Headers(d);
        while (p < d.Length)
        {
            string name; var prm = new List<(string, object)>();
            try
            {
                int nl = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p)); p += 2;
                if (nl == 0xFFFF) { int id = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p)); p += 2; name = id == 10 ? "sp_executesql" : "#" + id; }
                else { name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2; }
                p += 2;   // option flags
                while (p < d.Length && d[p] is not (0x80 or 0xFE or 0xFF))
                {
                    int len = d[p++];
                    string pn = Encoding.Unicode.GetString(d, p, len * 2).ToLowerInvariant(); p += len * 2;
                    p++;  // status flags
                    prm.Add((pn, Params.Read(d, ref p)));
                }
                if (p < d.Length) p++;
            }
            catch (Exception e) { o.Error("cannot read the RPC request: " + e.Message); o.Done(Tds.DONEPROC, Tds.ERROR, 0, 0); return; }
            Guarded(o, Tds.DONEPROC, () =>
            {
                if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    engine.RunBatch((string)prm[0].Item2, Dict(prm.Skip(2)), session, o, true);
                else engine.RunProc(name, Dict(prm), session, o);
                // The return status is always 0 and output parameters are never sent back, while
                // SQL Server returns the procedure's RETURN value and output values.
                o.B(0x79); o.I32(0);   // RETURNSTATUS
                o.Done(Tds.DONEPROC, 0, 0, 0);
            });
        }
    }
}

// RPC parameter values (TYPE_INFO + value) as SQLite values. The pages send NVARCHAR (incl. NULL
// and nvarchar(max)) and INTN; other types are refused.
static class Params
{
    public static object Read(byte[] d, ref int p)
    {
        byte t = d[p++];
        if (t == 0x26)   // INTN
        {
            p++; int len = d[p++];
            var s = d.AsSpan(p, len); p += len;
            return len switch { 0 => null, 1 => (long)s[0], 2 => BinaryPrimitives.ReadInt16LittleEndian(s), 4 => BinaryPrimitives.ReadInt32LittleEndian(s), _ => BinaryPrimitives.ReadInt64LittleEndian(s) };
        }
        if (t != 0xE7) throw new NotSupportedException($"parameter type 0x{t:X2}");
        int max = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p)); p += 2 + 5;   // max length, collation
        if (max == 0xFFFF)   // nvarchar(max): PLP chunks
        {
            ulong total = BinaryPrimitives.ReadUInt64LittleEndian(d.AsSpan(p)); p += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(p))) != 0; p += n) { p += 4; ms.Write(d, p, n); }
            p += 4;
            return Encoding.Unicode.GetString(ms.ToArray());
        }
        int size = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p)); p += 2;
        if (size == 0xFFFF) return null;
        p += size;
        return Encoding.Unicode.GetString(d, p - size, size);
    }
}
