// A stand-in for the AgensGraph server, for machines where AgensGraph cannot be had.
//
// It listens on 127.0.0.1:<listen-port>, speaks the PostgreSQL v3 protocol and relays every
// connection to a plain PostgreSQL server, byte for byte, except for the SQL text of Query ('Q')
// and Parse ('P') messages that holds an AgensGraph statement. Those are rewritten into one plain
// SQL statement each (Translator.cs): `create graph`, `set graph_path`, `CREATE VLABEL/ELABEL`, and
// the Cypher that the FSharp.Data.AgensGraph library sends. The catalog names pg_catalog.ag_label
// and pg_catalog.ag_graph are rewritten to the stand-in's tables. Results come back from PostgreSQL
// in PostgreSQL's own formats. SSL is refused ('N'); authentication passes through (use trust).
//
// On start it installs its support objects into the upstream database, idempotently (Support.cs):
// the composite types graphid, vertex, edge and graphpath, the catalogs ag_graph and ag_label, and
// the functions the rewritten statements call. A graph is a schema; a label is a table in it.
//
// Start (PostgreSQL must accept trust connections from this machine):
//   dotnet run --project stubs/AgensGraphStandIn -- <listen-port> <pg-host> <pg-port> [database] [user]
//   e.g. dotnet run --project stubs/AgensGraphStandIn -- 5441 127.0.0.1 5440 postgres postgres
// Clients then connect to 127.0.0.1:<listen-port> with the same database and user. It prints
// "listening on 127.0.0.1:<port>" once it accepts connections. AGSTANDIN_LOG=1 logs each rewrite
// to standard error.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AgensGraphStandIn;

static class Program
{
    static string upHost;
    static int upPort;
    static readonly bool Log = Environment.GetEnvironmentVariable("AGSTANDIN_LOG") == "1";

    static async Task<int> Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: AgensGraphStandIn <listen-port> <pg-host> <pg-port> [database] [user]");
            return 2;
        }
        int port = int.Parse(args[0]);
        upHost = args[1];
        upPort = int.Parse(args[2]);
        string db = args.Length > 3 ? args[3] : "postgres", user = args.Length > 4 ? args[4] : "postgres";
        await Install(db, user);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}, relaying to {upHost}:{upPort} (support objects installed in database {db})");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    // ---- installing the support objects ----

    static async Task Install(string db, string user)
    {
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                using var tc = new TcpClient();
                await tc.ConnectAsync(upHost, upPort);
                var s = tc.GetStream();
                var body = new List<byte>();
                body.AddRange(Int32(196608));
                foreach (var kv in new[] { "user", user, "database", db }) body.AddRange(CString(kv));
                body.Add(0);
                await s.WriteAsync(Concat(Int32(body.Count + 4), body.ToArray()));
                await UntilReady(s);
                await s.WriteAsync(Message((byte)'Q', CString(Support.Script)));
                await UntilReady(s);
                await s.WriteAsync(Message((byte)'X', Array.Empty<byte>()));
                return;
            }
            catch (Exception e) when (attempt < 60 && (e is SocketException || e.Message.Contains("57P03")))
            {
                await Task.Delay(1000); // the server is not up yet
            }
        }
    }

    // Reads messages up to ReadyForQuery; throws on an error or a password request.
    static async Task UntilReady(Stream s)
    {
        string error = null;
        while (true)
        {
            var head = await ReadExact(s, 5);
            var body = await ReadExact(s, BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(1)) - 4);
            switch ((char)head[0])
            {
                case 'R' when BinaryPrimitives.ReadInt32BigEndian(body) != 0:
                    throw new Exception("the upstream server asks for a password; the stand-in needs trust authentication");
                case 'E':
                    var fields = Encoding.UTF8.GetString(body).Split('\0');
                    error ??= string.Join(" ", fields.Where(f => f.StartsWith('C') || f.StartsWith('M')).Select(f => f[1..]));
                    if (!fields.Any(f => f == "SERROR")) break;
                    throw new Exception("upstream: " + error);
                case 'Z':
                    if (error != null) throw new Exception("upstream: " + error);
                    return;
            }
        }
    }

    // ---- relaying ----

    static async Task Serve(TcpClient client)
    {
        using var _ = client;
        using var up = new TcpClient();
        try
        {
            client.NoDelay = true;
            var cs = client.GetStream();
            byte[] startup;
            int code;
            while (true)
            {
                var len = await ReadExact(cs, 4);
                var rest = await ReadExact(cs, BinaryPrimitives.ReadInt32BigEndian(len) - 4);
                code = BinaryPrimitives.ReadInt32BigEndian(rest);
                if (code == 80877103 || code == 80877104) { await cs.WriteAsync(new[] { (byte)'N' }); continue; } // SSL / GSS: no
                startup = Concat(len, rest);
                break;
            }
            await up.ConnectAsync(upHost, upPort);
            up.NoDelay = true;
            var us = up.GetStream();
            await us.WriteAsync(startup);
            if (code == 80877102) return; // CancelRequest: passed on, nothing comes back
            var down = us.CopyToAsync(cs);
            var upward = ClientToServer(cs, us);
            await Task.WhenAny(down, upward);
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is EndOfStreamException || e is ObjectDisposedException)
        {
        }
    }

    static async Task ClientToServer(NetworkStream cs, NetworkStream us)
    {
        var output = new BufferedStream(us, 65536);
        while (true)
        {
            var head = await ReadExact(cs, 5);
            var body = await ReadExact(cs, BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(1)) - 4);
            byte[] changed = head[0] == 'Q' ? RewriteQuery(body) : head[0] == 'P' ? RewriteParse(body) : null;
            if (changed != null) await output.WriteAsync(Message(head[0], changed));
            else { await output.WriteAsync(head); await output.WriteAsync(body); }
            if (head[0] == 'X') { await output.FlushAsync(); return; }
            if (!cs.DataAvailable) await output.FlushAsync();
        }
    }

    // Query: one or more statements separated by ';'.
    static byte[] RewriteQuery(byte[] body)
    {
        string text = Encoding.UTF8.GetString(body, 0, body.Length - 1);
        var parts = SplitStatements(text);
        bool any = false;
        for (int i = 0; i < parts.Count; i++)
        {
            var r = RewriteLogged(parts[i]);
            if (r != null) { parts[i] = r; any = true; }
        }
        return any ? CString(string.Join(";", parts)) : null;
    }

    // Parse: statement name, query, then the parameter types, which are kept.
    static byte[] RewriteParse(byte[] body)
    {
        int a = Array.IndexOf(body, (byte)0);
        int b = Array.IndexOf(body, (byte)0, a + 1);
        var r = RewriteLogged(Encoding.UTF8.GetString(body, a + 1, b - a - 1));
        if (r == null) return null;
        return Concat(body[..(a + 1)], CString(r), body[(b + 1)..]);
    }

    static string RewriteLogged(string sql)
    {
        var r = Rewriter.Rewrite(sql);
        if (Log && r != null) Console.Error.WriteLine("--- in:\n" + sql.Trim() + "\n--- out:\n" + r);
        return r;
    }

    // Splits at top-level ';', skipping quotes, dollar quotes and comments.
    static List<string> SplitStatements(string s)
    {
        var r = new List<string>();
        int start = 0, i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            if (c == '\'' || c == '"') { i = s.IndexOf(c, i + 1); if (i < 0) break; i++; }
            else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { i = s.IndexOf('\n', i); if (i < 0) break; }
            else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*') { i = s.IndexOf("*/", i + 2, StringComparison.Ordinal); if (i < 0) break; i += 2; }
            else if (c == '$' && System.Text.RegularExpressions.Regex.Match(s[i..], @"^\$[A-Za-z_]*\$") is { Success: true } m)
            {
                int end = s.IndexOf(m.Value, i + m.Length, StringComparison.Ordinal);
                if (end < 0) break;
                i = end + m.Length;
            }
            else if (c == ';') { r.Add(s[start..i]); start = ++i; }
            else i++;
        }
        r.Add(s[start..]);
        return r;
    }

    // ---- bytes ----

    static async Task<byte[]> ReadExact(Stream s, int n)
    {
        var buf = new byte[n];
        await s.ReadExactlyAsync(buf);
        return buf;
    }

    static byte[] Int32(int v) { var b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, v); return b; }
    static byte[] CString(string s) => Concat(Encoding.UTF8.GetBytes(s), new byte[] { 0 });
    static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
    static byte[] Message(byte type, byte[] body) => Concat(new[] { type }, Int32(body.Length + 4), body);
}
