// Stand-in for SQL Server: an ADO.NET provider over SQLite translating the project's T-SQL.
// Procedures and functions. SQLite has neither, so their text is kept, not run: a script batch
// "create procedure p @a type, … as <body>" or "create function [dbo.]f(@a type, …) returns … as begin return (<select>) end"
// (or, a function returning a table, "… returns table as return (<select>)")
// is stored in the table sqlserverstub_routines of the database.
//   exec p 'x', 2, null, @v   runs the body with its parameters bound to those values (a date in the culture's format as 'yyyy-MM-dd HH:mm:ss.000'). The body is a list of statements
//                             separated by ';', with "declare @v type [= e]", "set @v = e" and
//                             "if <cond> begin … end [else begin … end | else if …]"; each select gives one result set;
//                             "exec(<expression>)" runs the text the expression gives as statements of the body.
//   f(e1, e2) in a statement  is replaced by the scalar subquery of f's body, its parameters taken from a table of
//                             the arguments: (select (<body>) from (select (e1) as a0, (e2) as a1) args).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    internal sealed class Routine
    {
        public string Name;
        public bool IsFunction;
        public List<string> Params = new List<string>();
        public string Body;
    }

    internal static class Routines
    {
        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline;
        private static readonly Regex CreateProc = new Regex(
            @"^\s*create\s+proc(?:edure)?\s+(?:\[?dbo\]?\.)?\[?(?<name>\w+)\]?(?<params>.*?)\bas\b(?<body>.*)$", Opt);
        private static readonly Regex CreateFunc = new Regex(
            @"^\s*create\s+function\s+(?:\[?dbo\]?\.)?\[?(?<name>\w+)\]?\s*\((?<params>.*?)\)\s*returns\b.*?\bas\s+(?:begin\s+return\s*(?<body>\(.*\))\s*;?\s*end|return\s*(?<body>\(.*\)))\s*;?\s*$", Opt);
        private static readonly Regex ParamName = new Regex(@"@\w+", Opt);
        private static readonly Regex Exec = new Regex(
            @"^\s*exec(?:ute)?\s+(?:\[?\w+\]?\s*\.\s*)*?(?:\[?dbo\]?\s*\.\s*)?\[?(?<name>\w+)\]?(?=\s|;|$)(?<args>.*)$", Opt);

        private static readonly Dictionary<string, Dictionary<string, Routine>> Cache =
            new Dictionary<string, Dictionary<string, Routine>>(StringComparer.Ordinal);

        /// <summary>A script batch that creates a procedure or function is stored, and added to routines; returns false for other batches.</summary>
        internal static bool Store(SqliteConnection conn, SqliteTransaction tx, string batch, Dictionary<string, Routine> routines)
        {
            string text = StripComments(batch);
            Routine r = Parse(text);
            if (r == null) return false;
            // Unlike SQL Server, where CREATE PROCEDURE or CREATE FUNCTION fails when the name
            // already exists, a repeated name here silently replaces the routine, both in routines
            // and in the stored table.
            routines[r.Name] = r;
            using (var cmd = conn.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = "create table if not exists sqlserverstub_routines (name text primary key collate nocase, kind text, params text, body text)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "insert or replace into sqlserverstub_routines (name, kind, params, body) values (@n, @k, @p, @b)";
                cmd.Parameters.Add(new SqliteParameter("@n", r.Name));
                cmd.Parameters.Add(new SqliteParameter("@k", r.IsFunction ? "function" : "procedure"));
                cmd.Parameters.Add(new SqliteParameter("@p", string.Join(",", r.Params)));
                cmd.Parameters.Add(new SqliteParameter("@b", r.Body));
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        private static Routine Parse(string text)
        {
            Match m = CreateFunc.Match(text);
            bool fn = m.Success;
            if (!fn) m = CreateProc.Match(text);
            if (!m.Success) return null;
            var r = new Routine { Name = m.Groups["name"].Value, IsFunction = fn, Body = m.Groups["body"].Value.Trim() };
            foreach (string p in SplitTopLevel(m.Groups["params"].Value, ','))
            {
                // Only parameter names are kept, so a default such as @a int = 5 is dropped. An
                // omitted argument then becomes null instead of taking its default as in SQL
                // Server.
                Match pm = ParamName.Match(p);
                if (pm.Success) r.Params.Add(pm.Value);
            }
            return r;
        }

        /// <summary>The routines stored in the database file (read once per file).</summary>
        internal static Dictionary<string, Routine> Of(SqliteConnection conn, string file)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue(file, out var found)) return found;
                var all = Load(conn);
                Cache[file] = all;
                return all;
            }
        }

        private static Dictionary<string, Routine> Load(SqliteConnection conn)
        {
                var all = new Dictionary<string, Routine>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select name from sqlite_master where type='table' and name='sqlserverstub_routines'";
                    if (cmd.ExecuteScalar() != null)
                    {
                        cmd.CommandText = "select name, kind, params, body from sqlserverstub_routines";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                var r = new Routine { Name = rd.GetString(0), IsFunction = rd.GetString(1) == "function", Body = rd.GetString(3) };
                                string ps = rd.GetString(2);
                                if (ps.Length > 0) r.Params.AddRange(ps.Split(','));
                                all[r.Name] = r;
                            }
                        }
                    }
                }
                return all;
        }

        internal static void Forget(string file)
        {
            lock (Cache) Cache.Remove(file);
        }

        // ---- functions: inlined into the statement ----

        /// <summary>Replaces calls of stored functions (with any "db.dbo." before them) by their bodies.</summary>
        private static int _inlined;

        internal static string InlineFunctions(string sql, Dictionary<string, Routine> routines, int depth = 0)
        {
            if (routines.Count == 0 || depth > 20 || !routines.Values.Any(r => r.IsFunction)) return sql;
            var sb = new StringBuilder(sql.Length);
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int j = SkipLiteral(sql, i);
                    sb.Append(sql, i, j - i);
                    i = j;
                    continue;
                }
                if ((char.IsLetter(c) || c == '_') && (i == 0 || !IsWordChar(sql[i - 1])))
                {
                    int j = i;
                    while (j < n && IsWordChar(sql[j])) j++;
                    string word = sql.Substring(i, j - i);
                    int k = j;
                    while (k < n && char.IsWhiteSpace(sql[k])) k++;
                    // A function is matched by its bare name too, whereas SQL Server requires a
                    // call to a scalar function to name its schema, as in dbo.f(…).
                    if (k < n && sql[k] == '(' && routines.TryGetValue(word, out var fn) && fn.IsFunction)
                    {
                        int close = Close(sql, k);
                        var args = SplitTopLevel(sql.Substring(k + 1, close - k - 1), ',')
                            .Select(a => InlineFunctions(a, routines, depth + 1)).ToList();
                        // drop "db.dbo." / "dbo." written before the name
                        string before = sb.ToString();
                        Match prefix = Regex.Match(before, @"(?:\[?\w+\]?\s*\.\s*)?\[?dbo\]?\s*\.\s*$", RegexOptions.IgnoreCase);
                        if (prefix.Success) sb.Length -= prefix.Length;
                        // the arguments are evaluated in a table of their own, so that the body's tables
                        // cannot take their column names: (select (body) from (select (e1) as a1, …) args)
                        string alias = "__args" + System.Threading.Interlocked.Increment(ref _inlined);
                        string body = fn.Body;
                        var values = new List<string>();
                        for (int p = 0; p < fn.Params.Count; p++)
                        {
                            // Missing arguments become null, whereas SQL Server rejects a function
                            // call with too few arguments.
                            values.Add((p < args.Count ? "(" + args[p].Trim() + ")" : "null") + " as a" + p);
                            body = Regex.Replace(body, Regex.Escape(fn.Params[p]) + @"(?!\w)", alias + ".a" + p, RegexOptions.IgnoreCase);
                        }
                        // The function is never executed. Its call is replaced by a subquery, so
                        // the result follows SQLite's rules; for example, a scalar subquery that
                        // returns several rows yields the first of them.
                        sb.Append("(select " + InlineFunctions(body, routines, depth + 1) + " from (select " + string.Join(", ", values) + ") " + alias + ")");
                        i = close + 1;
                        continue;
                    }
                    sb.Append(word);
                    i = j;
                    continue;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        // ---- procedures: exec ----

        internal sealed class Call
        {
            public Routine Routine;
            public List<object> Args = new List<object>();
        }

        /// <summary>"exec p a, b…" of a stored procedure, its arguments as values; null for other text.</summary>
        internal static Call ParseExec(string sql, Dictionary<string, Routine> routines, Func<string, object> parameter)
        {
            Match m = Exec.Match(StripComments(sql));
            if (!m.Success || !routines.TryGetValue(m.Groups["name"].Value, out var r) || r.IsFunction) return null;
            var call = new Call { Routine = r };
            string args = m.Groups["args"].Value.Trim().TrimEnd(';').Trim();
            if (args.Length == 0) return call;
            foreach (string a in SplitTopLevel(args, ','))
            {
                string v = a.Trim();
                Match named = Regex.Match(v, @"^(@\w+)\s*=\s*(.*)$", Opt);
                // A named argument such as @b = 2 is still bound by position and its name is
                // ignored; SQL Server binds it to the parameter of that name.
                if (named.Success) v = named.Groups[2].Value.Trim();
                call.Args.Add(Value(v, parameter));
            }
            return call;
        }

        private static object Value(string v, Func<string, object> parameter)
        {
            if (v.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) v = v.Substring(1);
            if (v.StartsWith("'") && v.EndsWith("'") && v.Length >= 2) { v = TSql.NormalizeDate(v); return v.Substring(1, v.Length - 2).Replace("''", "'"); }
            if (v.Equals("null", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (v.StartsWith("@")) return parameter(v);
            if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
            if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            return v;
        }

        /// <summary>Runs the procedure's body: each select's rows become one table.</summary>
        internal static List<DataTable> Run(Call call, SqliteConnection conn, SqliteTransaction tx, Dictionary<string, Routine> routines)
        {
            var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < call.Routine.Params.Count; i++)
                vars[call.Routine.Params[i]] = i < call.Args.Count ? call.Args[i] : DBNull.Value;
            var results = new List<DataTable>();
            Block(call.Routine.Body, conn, tx, routines, vars, results);
            return results;
        }

        private static void Block(string body, SqliteConnection conn, SqliteTransaction tx, Dictionary<string, Routine> routines,
            Dictionary<string, object> vars, List<DataTable> results)
        {
            string text = body.Trim();
            while (text.Length > 0)
            {
                string word = FirstWord(text);
                if (word == "begin")
                {
                    int end = MatchingEnd(text, 0);
                    Block(text.Substring(5, end - 5), conn, tx, routines, vars, results);
                    text = text.Substring(end + 3).TrimStart().TrimStart(';').TrimStart();
                    continue;
                }
                if (word == "if")
                {
                    // IF is handled only with a BEGIN … END branch, whereas SQL Server also
                    // accepts a single statement after the condition.
                    int b = IndexOfWord(text, "begin", 2);
                    string cond = text.Substring(2, b - 2);
                    int end = MatchingEnd(text, b);
                    string then = text.Substring(b + 5, end - b - 5);
                    text = text.Substring(end + 3).TrimStart().TrimStart(';').TrimStart();
                    string other = null;
                    if (FirstWord(text) == "else")
                    {
                        text = text.Substring(4).TrimStart();
                        if (FirstWord(text) == "begin")
                        {
                            int e2 = MatchingEnd(text, 0);
                            other = text.Substring(5, e2 - 5);
                            text = text.Substring(e2 + 3).TrimStart().TrimStart(';').TrimStart();
                        }
                        else
                        {
                            // else if …: the rest of that chain
                            int stop = EndOfIfChain(text);
                            other = text.Substring(0, stop);
                            text = text.Substring(stop).TrimStart().TrimStart(';').TrimStart();
                        }
                    }
                    object v = Scalar("select case when " + cond + " then 1 else 0 end", conn, tx, routines, vars);
                    if (Convert.ToInt64(v) == 1) Block(then, conn, tx, routines, vars, results);
                    else if (other != null) Block(other, conn, tx, routines, vars, results);
                    continue;
                }
                // Statements are split only at semicolons, which SQL Server does not require. Two
                // statements on separate lines without ';' therefore reach SQLite as one text.
                int semi = EndOfStatement(text);
                string stmt = text.Substring(0, semi).Trim();
                text = semi < text.Length ? text.Substring(semi + 1).TrimStart() : "";
                if (stmt.Length == 0) continue;
                Statement(stmt, conn, tx, routines, vars, results);
            }
        }

        private static readonly Regex Declare = new Regex(@"^declare\s+(?<v>@\w+)\s+[\w(),\s]+?(?:=\s*(?<e>.+))?$", Opt);
        private static readonly Regex Set = new Regex(@"^set\s+(?<v>@\w+)\s*=\s*(?<e>.+)$", Opt);
        private static readonly Regex ExecText = new Regex(@"^exec(?:ute)?\s*\((?<e>.+)\)$", Opt);

        private static void Statement(string stmt, SqliteConnection conn, SqliteTransaction tx, Dictionary<string, Routine> routines,
            Dictionary<string, object> vars, List<DataTable> results)
        {
            Match m = Declare.Match(stmt);
            if (m.Success)
            {
                vars[m.Groups["v"].Value] = m.Groups["e"].Success ? Scalar("select " + m.Groups["e"].Value, conn, tx, routines, vars) : DBNull.Value;
                return;
            }
            m = Set.Match(stmt);
            if (m.Success)
            {
                vars[m.Groups["v"].Value] = Scalar("select " + m.Groups["e"].Value, conn, tx, routines, vars);
                return;
            }
            m = ExecText.Match(stmt);
            if (m.Success)
            {
                Block(Convert.ToString(Scalar("select " + m.Groups["e"].Value, conn, tx, routines, vars), CultureInfo.InvariantCulture),
                    conn, tx, routines, vars, results);
                return;
            }
            using (var cmd = Command(stmt, conn, tx, routines, vars))
            {
                if (FirstWord(stmt) == "select" || FirstWord(stmt) == "with")
                {
                    // filled as a data adapter fills (no keys): DataTable.Load would take the key columns of the
                    // tables joined and merge the rows that share them
                    var dt = new DataTable();
                    using (var adapter = new SqliteDataAdapter(cmd)) adapter.Fill(dt);
                    results.Add(dt);
                }
                else cmd.ExecuteNonQuery();
            }
        }

        private static object Scalar(string sql, SqliteConnection conn, SqliteTransaction tx, Dictionary<string, Routine> routines,
            Dictionary<string, object> vars)
        {
            using (var cmd = Command(sql, conn, tx, routines, vars))
            {
                object v = cmd.ExecuteScalar();
                return v ?? DBNull.Value;
            }
        }

        private static SqliteCommand Command(string sql, SqliteConnection conn, SqliteTransaction tx, Dictionary<string, Routine> routines,
            Dictionary<string, object> vars)
        {
            var cmd = conn.CreateCommand();
            if (tx != null) cmd.Transaction = tx;
            cmd.CommandText = TSql.Translate(InlineFunctions(sql, routines));
            foreach (var v in vars)
            {
                if (Regex.IsMatch(cmd.CommandText, Regex.Escape(v.Key) + @"(?!\w)", RegexOptions.IgnoreCase))
                    cmd.Parameters.Add(new SqliteParameter(v.Key, StubCommand.ToSqlite(v.Value)));
            }
            return cmd;
        }

        // ---- text helpers (string literals and comments are skipped) ----

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

        private static int SkipLiteral(string s, int i)
        {
            char q = s[i];
            int j = i + 1;
            while (j < s.Length)
            {
                if (s[j] == q) { if (j + 1 < s.Length && s[j + 1] == q) { j += 2; continue; } return j + 1; }
                j++;
            }
            return s.Length;
        }

        internal static string StripComments(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length;)
            {
                if (s[i] == '\'') { int j = SkipLiteral(s, i); sb.Append(s, i, j - i); i = j; }
                else if (s[i] == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; }
                else if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int j = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = j < 0 ? s.Length : j + 2;
                    sb.Append(' ');
                }
                else { sb.Append(s[i]); i++; }
            }
            return sb.ToString();
        }

        private static int Close(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '\'') { i = SkipLiteral(s, i) - 1; continue; }
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            throw new InvalidOperationException("SqlServerStub: unbalanced parentheses in: " + s);
        }

        internal static List<string> SplitTopLevel(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, last = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') { i = SkipLiteral(s, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == sep && depth == 0) { parts.Add(s.Substring(last, i - last)); last = i + 1; }
            }
            if (s.Substring(last).Trim().Length > 0 || parts.Count > 0) parts.Add(s.Substring(last));
            return parts;
        }

        private static string FirstWord(string s)
        {
            Match m = Regex.Match(s, @"^\s*([A-Za-z_]+)");
            return m.Success ? m.Groups[1].Value.ToLowerInvariant() : "";
        }

        /// <summary>Index of the word (outside literals and parentheses) at or after start.</summary>
        private static int IndexOfWord(string s, string word, int start)
        {
            int depth = 0;
            for (int i = start; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') { i = SkipLiteral(s, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && (i == 0 || !IsWordChar(s[i - 1])) && string.Compare(s, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + word.Length == s.Length || !IsWordChar(s[i + word.Length])))
                    return i;
            }
            return -1;
        }

        /// <summary>Index of the "end" closing the "begin" at index b.</summary>
        private static int MatchingEnd(string s, int b)
        {
            int depth = 0;
            for (int i = b; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') { i = SkipLiteral(s, i) - 1; continue; }
                if (!char.IsLetter(c) || (i > 0 && IsWordChar(s[i - 1]))) continue;
                int j = i;
                while (j < s.Length && IsWordChar(s[j])) j++;
                string w = s.Substring(i, j - i).ToLowerInvariant();
                if (w == "begin" || w == "case") depth++;
                else if (w == "end" && --depth == 0) return i;
                i = j - 1;
            }
            throw new InvalidOperationException("SqlServerStub: begin without end in: " + s);
        }

        private static int EndOfIfChain(string s)
        {
            // s starts with "if …": its blocks, then any further else
            int b = IndexOfWord(s, "begin", 0);
            int end = MatchingEnd(s, b) + 3;
            string rest = s.Substring(end).TrimStart();
            if (FirstWord(rest) != "else") return end;
            int elseAt = s.Length - rest.Length;
            string after = rest.Substring(4).TrimStart();
            int afterAt = s.Length - after.Length;
            if (FirstWord(after) == "begin") return afterAt + MatchingEnd(after, 0) + 3;
            return afterAt + EndOfIfChain(after);
        }

        /// <summary>Index of the ';' ending the first statement (outside literals, parentheses and case…end), or the length.</summary>
        private static int EndOfStatement(string s)
        {
            int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') { i = SkipLiteral(s, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth == 0) return i;
            }
            return s.Length;
        }
    }
}
