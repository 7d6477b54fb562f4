// Stand-in for System.Data.SqlServerCe (SQL Server Compact 4.0): the connection, command, parameters, reader,
// adapter and engine members the data layer calls, executed on SQLite through Mono.Data.Sqlite (native libsqlite3).
// "Data Source=x.sdf" opens the SQLite file x.sdf (Windows separators mapped to '/'). The SQL CE dialect the code
// writes is rewritten by a small table (TOP n, @@IDENTITY, IDENTITY(1,1)); `?` parameters bind by position, @name by name.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum RepairOption { DeleteCorruptedRows = 0 }

    public class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        /// <summary>
        /// FailIfMissing is false here, so opening a path with no file creates an empty SQLite
        /// database there, whereas SQL Server Compact throws when the .sdf file does not exist.
        /// </summary>
        public SqlCeConnection(string connectionString) { Inner = new SqliteConnection(ToSqlite(connectionString, false)); }

        public ConnectionState State { get { return Inner.State; } }
        public void Open() { Inner.Open(); }
        public void Close() { Inner.Close(); }
        public void Dispose() { Inner.Dispose(); }

        // "Tables" with restriction [2] = table name: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE
        public DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (!string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            string name = restrictionValues != null && restrictionValues.Length > 2 ? restrictionValues[2] : null;
            DataTable t = new DataTable("Tables");
            foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" }) t.Columns.Add(c, typeof(string));
            using (SqliteCommand cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' AND (@n IS NULL OR name = @n COLLATE NOCASE) ORDER BY name", Inner))
            {
                cmd.Parameters.AddWithValue("@n", (object)name ?? DBNull.Value);
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read()) t.Rows.Add(null, null, r.GetString(0), "TABLE");
            }
            return t;
        }

        internal static string ToSqlite(string ceConnectionString, bool failIfMissing)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = ceConnectionString };
            object ds;
            if (!b.TryGetValue("Data Source", out ds) && !b.TryGetValue("DataSource", out ds))
                throw new ArgumentException("Data Source is missing from the connection string");
            string path = (string)ds;
            if (Path.DirectorySeparatorChar == '/')
            {
                path = path.Replace('\\', '/');
                if (path.Length > 1 && path[1] == ':') path = path.Substring(2);
            }
            return new DbConnectionStringBuilder { { "Data Source", path }, { "Version", 3 }, { "FailIfMissing", failIfMissing } }.ConnectionString;
        }
    }

    public class SqlCeParameter
    {
        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
    }

    public class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> Items = new List<SqlCeParameter>();

        public int Count { get { return Items.Count; } }
        public SqlCeParameter Add(string parameterName, SqlDbType type) { return Add(parameterName, type, 0); }
        public SqlCeParameter Add(string parameterName, SqlDbType type, int size)
        {
            // The SqlDbType and Size stored here are never passed on, because Build binds only
            // Value, so SQLite types each value by its runtime type, unlike SQL Server Compact,
            // which uses the declared type and size.
            SqlCeParameter p = new SqlCeParameter { ParameterName = parameterName, SqlDbType = type, Size = size };
            Items.Add(p);
            return p;
        }
        public SqlCeParameter AddWithValue(string parameterName, object value)
        {
            SqlCeParameter p = new SqlCeParameter { ParameterName = parameterName, Value = value };
            Items.Add(p);
            return p;
        }
        public void Clear() { Items.Clear(); }
    }

    public class SqlCeCommand : IDisposable
    {
        // SQL CE forms that SQLite spells otherwise
        private static readonly KeyValuePair<Regex, string>[] Dialect =
        {
            new KeyValuePair<Regex, string>(new Regex(@"@@IDENTITY", RegexOptions.IgnoreCase), "last_insert_rowid()"),
            new KeyValuePair<Regex, string>(new Regex(@"\bINT(EGER)?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase), "INTEGER PRIMARY KEY AUTOINCREMENT"),
            new KeyValuePair<Regex, string>(new Regex(@"\bIDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", RegexOptions.IgnoreCase), ""),
            // SELECT [DISTINCT] TOP n ... [;]  ->  SELECT [DISTINCT] ... LIMIT n [;]
            new KeyValuePair<Regex, string>(new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s+(.*?)\s*(;?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline), "$1$3 LIMIT $2$4"),
        };

        private static readonly Regex Tokens = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|\?|@\w+");

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public SqlCeCommand(string commandText, SqlCeConnection connection) { CommandText = commandText; Connection = connection; }

        public string CommandText { get; set; }
        public SqlCeConnection Connection { get; set; }
        public SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        public int ExecuteNonQuery() { using (SqliteCommand c = Build()) return c.ExecuteNonQuery(); }
        public object ExecuteScalar() { using (SqliteCommand c = Build()) return c.ExecuteScalar(); }
        public SqlCeDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            SqliteCommand c = Build();
            return new SqlCeDataReader(c, c.ExecuteReader(behavior));
        }
        /// <summary>
        /// Empty body, unlike the real command, which releases its resources here; each Execute
        /// call in this stub builds and disposes its own SQLite command.
        /// </summary>
        public void Dispose() { }

        // the SQLite command: dialect rewritten, `?` bound by position and @name by name
        internal SqliteCommand Build()
        {
            if (Connection == null) throw new InvalidOperationException("The Connection property has not been set.");
            string sql = CommandText ?? "";
            foreach (KeyValuePair<Regex, string> rule in Dialect) sql = rule.Key.Replace(sql, rule.Value);
            SqliteCommand cmd = new SqliteCommand(Connection.Inner);
            int position = 0;
            sql = Tokens.Replace(sql, m =>
            {
                if (m.Value[0] == '\'' || m.Value[0] == '[') return m.Value;
                SqlCeParameter p;
                string name;
                if (m.Value == "?")
                {
                    if (position >= Parameters.Items.Count) throw new InvalidOperationException("A parameter is missing. [ Parameter ordinal = " + (position + 1) + " ]");
                    p = Parameters.Items[position];
                    name = "@__p" + position++;
                }
                else
                {
                    name = m.Value;
                    p = Parameters.Items.FirstOrDefault(x => string.Equals(x.ParameterName.TrimStart('@'), name.Substring(1), StringComparison.OrdinalIgnoreCase));
                    if (p == null) throw new InvalidOperationException("The parameter " + name + " is missing.");
                }
                if (!cmd.Parameters.Contains(name)) cmd.Parameters.AddWithValue(name, p.Value ?? DBNull.Value);
                return name;
            });
            cmd.CommandText = sql;
            return cmd;
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteCommand command;
        private readonly SqliteDataReader r;

        // the reader owns its command: closing one disposes the other
        internal SqlCeDataReader(SqliteCommand cmd, SqliteDataReader reader) { command = cmd; r = reader; }

        public int FieldCount { get { return r.FieldCount; } }
        public object this[int i] { get { return r[i]; } }
        public object this[string name] { get { return r[name]; } }
        public bool Read() { return r.Read(); }
        public bool IsDBNull(int i) { return r.IsDBNull(i); }
        public int GetInt32(int i) { return r.GetInt32(i); }
        public string GetString(int i) { return r.GetString(i); }
        public DateTime GetDateTime(int i) { return r.GetDateTime(i); }
        public bool GetBoolean(int i) { return r.GetBoolean(i); }
        public void Close() { r.Close(); command.Dispose(); }
        public void Dispose() { Close(); }
    }

    public class SqlCeDataAdapter
    {
        private readonly SqlCeCommand command;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection) { command = new SqlCeCommand(selectCommandText, connection); }

        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand c = command.Build())
            using (SqliteDataAdapter a = new SqliteDataAdapter(c))
                return a.Fill(dataTable);
        }
    }

    // Compact, Shrink and Repair rebuild the file (VACUUM); Verify runs SQLite's integrity check.
    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString) { this.connectionString = SqlCeConnection.ToSqlite(connectionString, true); }

        public bool Verify() { return "ok".Equals(Run("PRAGMA integrity_check") as string, StringComparison.OrdinalIgnoreCase); }
        /// <summary>
        /// Both arguments are ignored and the file named in the constructor is vacuumed in place,
        /// whereas SQL Server Compact uses the given connection string for the repaired database
        /// and the option to decide how corrupted rows are handled.
        /// </summary>
        public void Repair(string connectionString, RepairOption options) { Run("VACUUM"); }
        /// <summary>
        /// The destination connection string is ignored and the source file is compacted in place,
        /// whereas SQL Server Compact writes the compacted copy to that destination when one is
        /// given.
        /// </summary>
        public void Compact(string connectionString) { Run("VACUUM"); }
        public void Shrink() { Run("VACUUM"); }
        public void Dispose() { }

        private object Run(string sql)
        {
            using (SqliteConnection c = new SqliteConnection(connectionString))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, c))
                    return cmd.ExecuteScalar();
            }
        }
    }
}
