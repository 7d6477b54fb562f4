// Part of the stand-in for Microsoft SQL Server (see TdsServer.cs): turns the T-SQL the program sends into SQLite SQL
// with a small table of regular expressions, applied outside string literals. No parser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class SqlRewriter
    {
        const RegexOptions I = RegexOptions.IgnoreCase;
        static readonly Regex Literal = new Regex("'(?:[^']|'')*'");

        // Applied in order to the text between string literals.
        static readonly (Regex, string)[] Rules =
        {
            (new Regex(@"\[\s*([^\]]*?)\s*\]"), "[$1]"),                                   // [extension ] -> [extension]
            (new Regex(@"@@IDENTITY\b", I), "last_insert_rowid()"),
            (new Regex(@"\b(?:INT|INTEGER)\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s*(?:NOT\s+NULL\s+)?PRIMARY\s+KEY", I),
                "INTEGER PRIMARY KEY AUTOINCREMENT"),
        };
        // In CREATE/ALTER TABLE only: NVARCHAR(MAX) -> NVARCHAR; text compares ignore case, as under SQL Server's default collation.
        static readonly Regex Max = new Regex(@"\(\s*MAX\s*\)", I);
        static readonly Regex Text = new Regex(@"(?<=\s)(?:N?VARCHAR|N?CHAR|N?TEXT)\b(?:\s*\(\s*\d+\s*\))?(?!\s*\])", I);
        static readonly Regex Ddl = new Regex(@"^\s*(?:CREATE|ALTER)\s+TABLE\b", I);
        static readonly Regex Param = new Regex(@"(?<!@)@\w+");
        static readonly Regex Top = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?", I);
        static readonly Regex Update = new Regex(@"^\s*UPDATE\s+\[?(\w+)\]?", I);
        static readonly Regex DbId = new Regex(@"\bdb_id\s*\(([^)]*)\)", I);

        /// <summary>Splits a batch at semicolons outside literals and brackets; drops -- comments and empty statements.</summary>
        public static List<string> Split(string batch)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'') quote = '\'';
                else if (c == '[') quote = ']';
                else if (c == '-' && i + 1 < batch.Length && batch[i + 1] == '-') { while (i + 1 < batch.Length && batch[i + 1] != '\n') i++; continue; }
                else if (c == ';') { Add(list, cur); continue; }
                cur.Append(c);
            }
            Add(list, cur);
            return list;
        }

        static void Add(List<string> list, StringBuilder cur)
        {
            if (cur.ToString().Trim().Length > 0) list.Add(cur.ToString().Trim());
            cur.Clear();
        }

        /// <summary>One T-SQL statement to SQLite. database names the catalog; databases lists the existing ones
        /// (lower case, in db_id order).</summary>
        public static string Rewrite(string sql, string database, IList<string> databases)
        {
            string table = Update.Match(sql) is Match u && u.Success ? u.Groups[1].Value : null;
            bool ddl = Ddl.IsMatch(sql);
            var sb = new StringBuilder();
            int last = 0;
            foreach (Match lit in Literal.Matches(sql))
            {
                sb.Append(Code(sql.Substring(last, lit.Index - last), ddl, table, database, databases)).Append(lit.Value);
                last = lit.Index + lit.Length;
            }
            if (last < sql.Length) sb.Append(Code(sql.Substring(last), ddl, table, database, databases));
            string s = sb.ToString().Trim();
            Match top = Top.Match(s);
            if (top.Success) s = top.Groups[1].Value + s.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
            return s;
        }

        static string Code(string s, bool ddl, string table, string database, IList<string> databases)
        {
            foreach (var (re, to) in Rules) s = re.Replace(s, to);
            if (ddl) s = Text.Replace(Max.Replace(s, ""), "$0 COLLATE NOCASE");
            s = Param.Replace(s, m => m.Value.ToLowerInvariant());
            // SQLite takes no table name before the columns of SET: UPDATE T SET T.[c]= -> SET [c]=
            if (table != null) s = Regex.Replace(s, @"(?:\b" + table + @"|\[" + table + @"\])\.(?=[\[\w])", "", I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.TABLES\b", "(SELECT '" + database + "' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA,"
                + " name COLLATE NOCASE AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM sqlite_master"
                + " WHERE type='table' AND name NOT LIKE 'sqlite%')", I);
            return DbId.Replace(s, m => "(CASE lower(" + m.Groups[1].Value + ")"
                + string.Concat(databases.Select((d, i) => " WHEN '" + d + "' THEN " + (i + 1))) + " END)");
        }
    }
}
