// Stands in for Microsoft SQL Server: speaks TDS 7.4 on 127.0.0.1 to System.Data.SqlClient (login without encryption,
// SQL batches, sp_executesql with parameters) and runs the statements on SQLite (Mono.Data.Sqlite), one database file
// per database name in the data folder. T-SQL is turned into SQLite SQL by SqlRewriter.
// Start: mono SqlServerStandIn.exe --port 14330 --data DIR
// Run a T-SQL script into a database (created if missing), then exit: mono SqlServerStandIn.exe --data DIR --script DB FILE
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        readonly TcpListener listener;
        public readonly string DataDir;
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public TdsServer(int port, string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Open("master").Dispose();
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static int Main(string[] args)
        {
            int port = 14330;
            string data = "data", script = null, database = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--script") { database = args[i + 1]; script = args[i + 2]; i++; }
            var server = new TdsServer(port, data);
            if (script != null) // as sqlcmd -d database -i script: creates the database if needed, runs the T-SQL file, exits
            {
                using (SqliteConnection c = server.Open(database))
                    foreach (string t in SqlRewriter.Split(File.ReadAllText(script)))
                        using (var cmd = new SqliteCommand(SqlRewriter.Rewrite(t, database, server.Databases()), c)) cmd.ExecuteNonQuery();
                return 0;
            }
            server.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + server.Port + ", data in " + server.DataDir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => new Session(this, client).Run()) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { } // stopped
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Stop();

        public string FileOf(string database) => Path.Combine(DataDir, database.ToLowerInvariant() + ".sqlite");

        /// <summary>Existing databases, lower case, sorted: db_id is the position plus one.</summary>
        public List<string> Databases() =>
            Directory.GetFiles(DataDir, "*.sqlite").Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n, StringComparer.Ordinal).ToList();

        public SqliteConnection Open(string database)
        {
            // Only names made of letters, digits and underscores are allowed here. SQL Server also
            // accepts other characters in a bracketed name.
            if (!Regex.IsMatch(database, @"^\w+$")) throw new ArgumentException("Invalid database name '" + database + "'.");
            // Journal Mode is set on every open (default Delete), so it must be WAL each time: leaving WAL waits for all other connections.
            var c = new SqliteConnection("Data Source=" + FileOf(database) + ";Version=3;Journal Mode=WAL;Default Timeout=30");
            c.Open();
            using (var cmd = new SqliteCommand("PRAGMA busy_timeout=30000;", c)) cmd.ExecuteNonQuery();
            return c;
        }
    }

    /// <summary>One client connection, on its own thread.</summary>
    class Session
    {
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General, case-insensitive
        readonly TdsServer server;
        readonly TcpClient client;
        readonly NetworkStream net;
        readonly MemoryStream output = new MemoryStream();
        BinaryWriter w;
        string loginDatabase = "master", database;
        SqliteConnection db;
        byte packetId;

        public Session(TdsServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
            net = client.GetStream();
            w = new BinaryWriter(output, Encoding.Unicode);
        }

        public void Run()
        {
            try
            {
                byte type, status;
                byte[] msg;
                while ((msg = ReadMessage(out type, out status)) != null)
                {
                    try
                    {
                        // On a pooled reset only the current database goes back to the login
                        // database. SQL Server also drops temporary tables, rolls back open
                        // transactions and restores SET options.
                        if ((status & 0x08) != 0 && database != loginDatabase) Use(loginDatabase); // pooled connection reset
                        switch (type)
                        {
                            case 0x12: PreLogin(); break;
                            case 0x10: if (!Login(msg)) return; break;
                            case 0x01: Batch(Encoding.Unicode.GetString(msg, SkipHeaders(msg), msg.Length - SkipHeaders(msg)), null, false); break;
                            case 0x03: Rpc(msg); break;
                            case 0x06: Done(0xFD, 0x20, 0, -1); break;
                            // SqlClient sends BeginTransaction and Commit as transaction manager
                            // requests (type 0x0E), which fall through to this case and fail, so
                            // SqlTransaction cannot be used against this server.
                            default: throw new NotSupportedException("TDS message type " + type + " is not supported by the stand-in.");
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        output.SetLength(0);
                        Error(50000, e.Message);
                        Done(0xFD, 0x02, 0, -1);
                    }
                    Flush();
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException)) Console.Error.WriteLine("Connection dropped: " + e.Message);
            }
            finally { db?.Dispose(); client.Close(); }
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            var body = new MemoryStream();
            byte[] h = new byte[8];
            type = status = 0;
            do
            {
                if (!ReadFully(h, 8)) return null;
                type = h[0];
                status |= h[1];
                byte[] data = new byte[((h[2] << 8) | h[3]) - 8];
                if (!ReadFully(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
            } while ((h[1] & 0x01) == 0);
            return body.ToArray();
        }

        bool ReadFully(byte[] b, int n)
        {
            for (int p = 0, r; p < n; p += r)
                if ((r = net.Read(b, p, n - p)) <= 0) return false;
            return true;
        }

        /// <summary>Sends what was written as TDS tabular-result packets of at most 4096 bytes.</summary>
        void Flush()
        {
            byte[] all = output.ToArray();
            int p = 0;
            do
            {
                int n = Math.Min(4088, all.Length - p);
                byte[] pk = new byte[n + 8];
                pk[0] = 0x04;
                pk[1] = (byte)(p + n == all.Length ? 1 : 0);
                pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8);
                pk[5] = 0x33; pk[6] = ++packetId;
                Buffer.BlockCopy(all, p, pk, 8, n);
                net.Write(pk, 0, pk.Length);
                p += n;
            } while (p < all.Length);
            output.SetLength(0);
        }

        void PreLogin()
        {
            // options: VERSION (6 bytes), ENCRYPTION = not supported, INSTOPT, THREADID, MARS off
            byte[][] values = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                w.Write((byte)i); BE(offset); BE(values[i].Length);
                offset += values[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (var v in values) w.Write(v);
        }

        void BE(int v) { w.Write((byte)(v >> 8)); w.Write((byte)v); }

        bool Login(byte[] m)
        {
            int ib = BitConverter.ToUInt16(m, 68), cch = BitConverter.ToUInt16(m, 70);
            // The user name and password in the login record are never read, so every login
            // succeeds if the database exists, unlike SQL Server, which authenticates it.
            try { Use(cch > 0 ? Encoding.Unicode.GetString(m, ib, cch * 2) : "master"); }
            catch (ArgumentException e)
            {
                // 18456 (login failed) rather than 4060: SqlClient retries a 4060 until the connect timeout
                Error(18456, e.Message + " The login failed.");
                Done(0xFD, 0x02, 0, -1);
                Flush();
                return false;
            }
            loginDatabase = database;
            EnvChange(7, w2 => { w2.Write((byte)5); w2.Write(Collation); w2.Write((byte)0); });
            // The packet size is always reported as 4096 whatever the client asked for, where SQL
            // Server normally grants the requested size (SqlClient asks for 8000 by default);
            // Flush splits replies to match.
            EnvChange(4, w2 => { BVarChar(w2, "4096"); BVarChar(w2, "4096"); });
            Token(0xAD, w2 =>
            {
                w2.Write((byte)1); w2.Write(new byte[] { 0x74, 0, 0, 4 });
                BVarChar(w2, "Microsoft SQL Server");
                w2.Write(new byte[] { 12, 0, 0x07, 0xD0 });
            });
            Done(0xFD, 0, 0, -1);
            return true;
        }

        void Use(string name)
        {
            if (!server.Databases().Contains(name.ToLowerInvariant())) throw new ArgumentException("Cannot open database \"" + name + "\".");
            SqliteConnection c = server.Open(name);
            db?.Dispose();
            db = c;
            string old = database ?? "master";
            database = name;
            EnvChange(1, w2 => { BVarChar(w2, name); BVarChar(w2, old); });
        }

        static int SkipHeaders(byte[] m) => BitConverter.ToInt32(m, 0);

        void Rpc(byte[] m)
        {
            int p = SkipHeaders(m);
            int nameLen = BitConverter.ToUInt16(m, p);
            p += 2;
            // Only the sp_executesql procedure id is recognised. A stored procedure called through
            // CommandType.StoredProcedure, or the prepared execution that SqlCommand.Prepare sets
            // up, fails here with 2812.
            bool executeSql = nameLen == 0xFFFF && BitConverter.ToUInt16(m, p) == 10;
            p += (nameLen == 0xFFFF ? 2 : nameLen * 2) + 2;
            if (!executeSql)
            {
                Error(2812, "Only sp_executesql is supported by the stand-in.");
                Done(0xFE, 0x02, 0, -1);
                return;
            }
            var values = new Dictionary<string, object>();
            string sql = null, declared = null;
            for (int i = 0; p < m.Length; i++)
            {
                string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
                p += 1 + m[p] * 2 + 1; // name, status flags
                if (i > 1 && (m[p - 1] & 0x02) != 0) // "default value": how SqlClient sends a parameter whose Value is null (DBNull.Value is a NULL)
                {
                    Error(8178, "The parameterized query '" + declared + sql + "' expects the parameter '" + name + "', which was not supplied.");
                    Done(0xFE, 0x02, 0, -1);
                    return;
                }
                object v = ReadValue(m, ref p);
                if (i == 0) sql = (string)v;
                else if (i == 1) declared = (string)v;
                else values["@" + name.TrimStart('@').ToLowerInvariant()] = v;
            }
            Batch(sql, values, true);
        }

        /// <summary>Reads one parameter: TYPE_INFO then value; dates go to SQLite as ISO text.</summary>
        static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            switch (type)
            {
                // Only these types and the strings and binaries below are read. A decimal
                // parameter (SqlClient's default for a decimal value), datetime2, date, time or
                // money throws NotSupportedException here, whereas SQL Server takes it.
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: // INTN, BITN, FLTN, DATETIMN, GUID
                    {
                        int len = m[p + 1];
                        p += 2 + len;
                        int s = p - len;
                        if (len == 0) return DBNull.Value;
                        switch (type)
                        {
                            case 0x26: return len == 1 ? m[s] : len == 2 ? BitConverter.ToInt16(m, s) : len == 4 ? BitConverter.ToInt32(m, s) : (object)BitConverter.ToInt64(m, s);
                            case 0x68: return m[s] != 0 ? 1 : 0;
                            case 0x6D: return len == 4 ? BitConverter.ToSingle(m, s) : BitConverter.ToDouble(m, s);
                            case 0x24: { byte[] g = new byte[16]; Buffer.BlockCopy(m, s, g, 0, 16); return new Guid(g).ToString(); }
                        }
                        DateTime d = len == 4 ? Epoch.AddDays(BitConverter.ToUInt16(m, s)).AddMinutes(BitConverter.ToUInt16(m, s + 2))
                            : Epoch.AddDays(BitConverter.ToInt32(m, s)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, s + 4) * 10 / 3.0));
                        return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // N/VARCHAR, N/CHAR, VARBINARY, BINARY
                    {
                        int max = BitConverter.ToUInt16(m, p);
                        p += type == 0xA5 || type == 0xAD ? 2 : 7;
                        byte[] data;
                        if (max == 0xFFFF) data = ReadPlp(m, ref p);
                        else
                        {
                            int len = BitConverter.ToUInt16(m, p);
                            p += 2;
                            data = len == 0xFFFF ? null : m.Skip(p).Take(len).ToArray();
                            if (data != null) p += len;
                        }
                        if (data == null) return DBNull.Value;
                        if (type == 0xA5 || type == 0xAD) return data;
                        return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(data);
                    }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
            }
        }

        static byte[] ReadPlp(byte[] m, ref int p)
        {
            ulong total = BitConverter.ToUInt64(m, p);
            p += 8;
            if (total == ulong.MaxValue) return null;
            var data = new MemoryStream();
            for (int n; (n = BitConverter.ToInt32(m, p)) != 0; p += n)
            {
                p += 4;
                data.Write(m, p, n);
            }
            p += 4;
            return data.ToArray();
        }

        /// <summary>Runs a batch statement by statement; stops at the first error, as a failed batch.</summary>
        void Batch(string sql, Dictionary<string, object> values, bool rpc)
        {
            byte inner = (byte)(rpc ? 0xFF : 0xFD);
            long mark = output.Length;
            try
            {
                // SQL Server goes on with the next statement after many statement errors, such as
                // a constraint violation, unless XACT_ABORT is on; here any error ends the batch.
                foreach (string t in SqlRewriter.Split(sql))
                {
                    mark = output.Length;
                    Match m;
                    if ((m = Regex.Match(t, @"^USE\s+\[?(\w+)\]?$", RegexOptions.IgnoreCase)).Success)
                        Use(m.Groups[1].Value);
                    else if ((m = Regex.Match(t, @"^CREATE\s+DATABASE\s+\[?(\w+)\]?$", RegexOptions.IgnoreCase)).Success)
                    {
                        if (server.Databases().Contains(m.Groups[1].Value.ToLowerInvariant()))
                            throw new ArgumentException("Database '" + m.Groups[1].Value + "' already exists.");
                        server.Open(m.Groups[1].Value).Dispose();
                    }
                    else Execute(SqlRewriter.Rewrite(t, database, server.Databases()), values, inner);
                }
                // No RETURNVALUE token is sent, so OUTPUT parameters of sp_executesql get no value
                // back from this server.
                if (rpc) { w.Write((byte)0x79); w.Write(0); Done(0xFE, 0, 0, -1); } // RETURNSTATUS 0, DONEPROC
                else Done(0xFD, 0, 0, -1);
            }
            catch (Exception e) when (!(e is IOException))
            {
                output.SetLength(mark); // drop a half-written result
                Console.Error.WriteLine("SQL error: " + e.Message + "\n  in: " + sql);
                // Every statement error carries number 50000 and SQLite's message, so code that
                // tests SqlException.Number for SQL Server numbers such as 2627 or 208 never sees
                // them.
                Error(50000, Regex.Replace(e.Message, @"\s+", " "));
                Done((byte)(rpc ? 0xFE : 0xFD), 0x02, 0, -1);
            }
        }

        void Execute(string sql, Dictionary<string, object> values, byte doneToken)
        {
            using (var cmd = new SqliteCommand(sql, db))
            {
                if (values != null)
                    foreach (Match p in Regex.Matches(sql, @"(?<!@)@\w+"))
                        if (!cmd.Parameters.Contains(p.Value) && values.TryGetValue(p.Value, out object v))
                            cmd.Parameters.Add(new SqliteParameter(p.Value, v));
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (r.FieldCount > 0) { Done(doneToken, 0x11, 0xC1, Rows(r)); return; }
                    bool dml = Regex.IsMatch(sql, @"^\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);
                    Done(doneToken, (ushort)(dml ? 0x11 : 0x01), 0, dml ? r.RecordsAffected : -1);
                }
            }
        }

        enum Kind { Int, BigInt, Bit, Float, DateTime, Text }

        /// <summary>Sends one result set: INT columns as 4-byte ints, BIT as bit, DATETIME as datetime, text as nvarchar(max).</summary>
        int Rows(SqliteDataReader r)
        {
            int n = r.FieldCount;
            var rows = new List<object[]>();
            bool[] bit = Enumerable.Range(0, n).Select(i => (r.GetDataTypeName(i) ?? "").ToUpperInvariant().Contains("BIT")).ToArray();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                    try { row[i] = bit[i] ? r.GetString(i) : r.GetValue(i); } // 'true' written into a BIT column stays text
                    catch (InvalidCastException) { row[i] = r.GetValue(i); }
                    catch (FormatException) { row[i] = r.GetString(i); } // text in a DATETIME column not in ISO form
                rows.Add(row);
            }
            var kinds = new Kind[n];
            for (int i = 0; i < n; i++)
            {
                string decl = (r.GetDataTypeName(i) ?? "").ToUpperInvariant();
                var vals = rows.Select(x => x[i]).Where(v => !(v is DBNull)).ToList();
                // DECIMAL and NUMERIC columns go out as float, so SqlDataReader.GetDecimal, which
                // works on them against SQL Server, throws InvalidCastException here; GetDouble
                // reads them.
                Kind k = decl.Contains("INT") ? Kind.Int : decl.Contains("BIT") || decl.Contains("BOOL") ? Kind.Bit
                    : decl.Contains("DATE") || decl.Contains("TIME") ? Kind.DateTime
                    : decl.Contains("CHAR") || decl.Contains("TEXT") || decl.Contains("CLOB") ? Kind.Text
                    : decl.Contains("REAL") || decl.Contains("FLOA") || decl.Contains("DOUB") || decl.Contains("DEC") || decl.Contains("NUM") ? Kind.Float
                    : vals.Count == 0 ? Kind.Int
                    : vals.All(v => v is long || v is int || v is short || v is byte) ? Kind.Int
                    : vals.All(v => v is double || v is float || v is decimal || v is long || v is int) ? Kind.Float
                    : vals.All(v => v is DateTime) ? Kind.DateTime : vals.All(v => v is bool) ? Kind.Bit : Kind.Text;
                // A column is sent as bigint only when a value in this result falls outside the
                // int range. A BIGINT column holding only small numbers therefore arrives as int,
                // and SqlDataReader.GetInt64 on it throws InvalidCastException, unlike against SQL
                // Server.
                if (k == Kind.Int && vals.Any(v => v is IConvertible && !(v is string) && (Convert.ToDecimal(v) > int.MaxValue || Convert.ToDecimal(v) < int.MinValue)))
                    k = Kind.BigInt;
                kinds[i] = k;
            }
            w.Write((byte)0x81);
            w.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                w.Write(0); w.Write((ushort)0x0009); // user type, flags: nullable, updatable unknown
                switch (kinds[i])
                {
                    case Kind.Int: w.Write(new byte[] { 0x26, 4 }); break;
                    case Kind.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                    case Kind.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                    case Kind.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                    case Kind.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
                }
                BVarChar(w, r.GetName(i));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < n; i++) Value(kinds[i], row[i]);
            }
            return rows.Count;
        }

        void Value(Kind k, object v)
        {
            if (v is DBNull || v == null)
            {
                if (k == Kind.Text) w.Write(ulong.MaxValue); else w.Write((byte)0);
                return;
            }
            switch (k)
            {
                case Kind.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v, CultureInfo.InvariantCulture)); break;
                case Kind.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
                case Kind.Float: w.Write((byte)8); w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture)); break;
                case Kind.Bit:
                    bool b = v is string s ? s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "1" : Convert.ToBoolean(v);
                    w.Write((byte)1); w.Write((byte)(b ? 1 : 0)); break;
                case Kind.DateTime:
                    DateTime d = v is DateTime t ? t : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                    long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                    w.Write((byte)8); w.Write((int)(d.Date - Epoch).TotalDays + (int)(ticks / 25920000)); w.Write((uint)(ticks % 25920000)); break;
                default:
                    string text = v is byte[] bytes ? Encoding.UTF8.GetString(bytes) : v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss.fff")
                        : Convert.ToString(v, CultureInfo.InvariantCulture);
                    byte[] data = Encoding.Unicode.GetBytes(text);
                    w.Write((ulong)data.Length);
                    if (data.Length > 0) { w.Write(data.Length); w.Write(data); }
                    w.Write(0);
                    break;
            }
        }

        void Token(byte token, Action<BinaryWriter> body)
        {
            var ms = new MemoryStream();
            var b = new BinaryWriter(ms, Encoding.Unicode);
            body(b);
            w.Write(token);
            w.Write((ushort)ms.Length);
            w.Write(ms.ToArray());
        }

        void EnvChange(byte type, Action<BinaryWriter> values) => Token(0xE3, b => { b.Write(type); values(b); });

        static void BVarChar(BinaryWriter b, string s) { b.Write((byte)s.Length); b.Write(Encoding.Unicode.GetBytes(s)); }

        void Error(int number, string message)
        {
            Token(0xAA, b =>
            {
                b.Write(number); b.Write((byte)1); b.Write((byte)16);
                b.Write((ushort)message.Length); b.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(b, "127.0.0.1"); BVarChar(b, ""); b.Write(1);
            });
        }

        void Done(byte token, ushort status, ushort command, long rows)
        {
            w.Write(token);
            w.Write((ushort)(status | (token == 0xFF ? 0x01 : 0)));
            w.Write(command);
            w.Write(rows < 0 ? 0L : rows);
        }
    }
}
