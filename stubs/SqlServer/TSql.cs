// Stand-in for SQL Server: an ADO.NET provider over SQLite translating the project's T-SQL.
// The translation, T-SQL → SQLite. String literals and quoted names are set aside first (comments dropped),
// the rules below work on the code around them only, then the literals are put back. It grows only by what the
// project's SQL uses:
//   <db>.dbo.x, dbo.x → x      isnull( → ifnull(      len( → length(      N'…' → '…'      nvarchar(max) → nvarchar
//   string_agg( → group_concat(
//   select … into t from … → create table t as select … from …
//   getdate() → local time text "yyyy-MM-dd HH:mm:ss.fff"
//   select [distinct] top N | top (N) … → select [distinct] … limit N (at the end of its statement or
//     before the ')' closing its subquery)
//   the built-in functions of TSqlFunctions.cs, + joining strings, date literals in the culture's format
//   statements that T-SQL runs one after another without ';' (insert/update/delete/create/drop/alter) get one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    public static partial class TSql
    {
        private const char LitOpen = '\u0001', LitClose = '\u0002';
        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private const string Lit = "\u0001\\d+\u0002";
        private const string Name = @"(?:\[[^\]\r\n]*\]|[A-Za-z_#@][\w$#@]*|" + Lit + ")";

        private static readonly Regex DboPrefix = new Regex(
            @"(?<![\w.\]$#@])(?:" + Name + @"\s*\.\s*)*(?:\[dbo\]|dbo)\s*\.\s*(?=[\[\w" + LitOpen + "])", Opt);
        private static readonly Regex IsNull = new Regex(@"\bisnull\s*\(", Opt);
        private static readonly Regex StringAgg = new Regex(@"\bstring_agg\s*\(", Opt);
        private static readonly Regex Len = new Regex(@"\blen\s*\(", Opt);
        private static readonly Regex GetDate = new Regex(@"\bgetdate\s*\(\s*\)", Opt);
        private static readonly Regex SelectInto = new Regex(
            @"\bselect\b(?<cols>(?:(?!\bselect\b|;).)*?)\binto\s+(?<t>[\w#]+)\s+from\b", Opt | RegexOptions.Singleline);
        private static readonly Regex MaxLength = new Regex(@"\(\s*max\s*\)", Opt);
        private static readonly Regex Word = new Regex(@"\G[\p{L}_#@$][\w$#@]*", Opt);
        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "insert", "update", "delete", "create", "drop", "alter" };
        private static readonly HashSet<string> NotAStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "on", "for", "of", "instead", "before", "after", "or", "if", "exists" };

        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql ?? "";
            var lits = new List<string>();
            string code = Protect(sql, lits);

            code = DboPrefix.Replace(code, "");
            code = IsNull.Replace(code, "ifnull(");
            code = StringAgg.Replace(code, "group_concat(");
            code = Len.Replace(code, "length(");
            code = MaxLength.Replace(code, "");
            code = GetDate.Replace(code, m => "strftime(" + Add(lits, "'%Y-%m-%d %H:%M:%f'") + ", " + Add(lits, "'now'")
                                               + ", " + Add(lits, "'localtime'") + ")");
            code = RewriteCalls(code, lits);
            code = JoinStrings(code, lits);
            NormalizeDates(lits);
            code = SeparateStatements(code);
            code = SelectInto.Replace(code, "create table ${t} as select${cols} from");
            code = RewriteTop(code.Trim());

            return Restore(code, lits);
        }

        private static string Add(List<string> lits, string literal)
        {
            lits.Add(literal);
            return LitOpen + (lits.Count - 1).ToString(CultureInfo.InvariantCulture) + LitClose;
        }

        /// <summary>Sets string literals and quoted names aside as \u0001n\u0002, drops comments and the N of N'…'.</summary>
        private static string Protect(string sql, List<string> lits)
        {
            var sb = new StringBuilder(sql.Length);
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int j = i + 1;
                    while (j < n)
                    {
                        if (sql[j] == c) { if (j + 1 < n && sql[j + 1] == c) { j += 2; continue; } break; }
                        j++;
                    }
                    j = Math.Min(j, n - 1);
                    if (c == '\'' && sb.Length > 0 && (sb[sb.Length - 1] == 'N' || sb[sb.Length - 1] == 'n')
                        && (sb.Length == 1 || !IsWordChar(sb[sb.Length - 2])))
                        sb.Length--;
                    sb.Append(Add(lits, sql.Substring(i, j - i + 1)));
                    i = j + 1;
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int j = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = j < 0 ? n : j + 2;
                    sb.Append(' ');
                }
                else { sb.Append(c); i++; }
            }
            return sb.ToString();
        }

        private static string Restore(string code, List<string> lits)
        {
            return Regex.Replace(code, Lit, m => lits[int.Parse(m.Value.Substring(1, m.Value.Length - 2), CultureInfo.InvariantCulture)]);
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

        /// <summary>Index of the ')' matching the '(' at open, or -1.</summary>
        private static int Close(string code, int open)
        {
            int depth = 0;
            for (int i = open; i < code.Length; i++)
            {
                if (code[i] == '(') depth++;
                else if (code[i] == ')' && --depth == 0) return i;
            }
            return -1;
        }

        /// <summary>Puts ';' before insert/update/delete/create/drop/alter that start a new statement at depth 0.</summary>
        private static string SeparateStatements(string code)
        {
            var sb = new StringBuilder(code.Length + 16);
            int depth = 0, last = 0;
            string prevWord = null;
            char prevSignificant = ';';
            for (int i = 0; i < code.Length;)
            {
                char c = code[i];
                if (IsWordStart(c) && (i == 0 || !IsWordChar(code[i - 1])))
                {
                    var w = Word.Match(code, i);
                    if (depth == 0 && StatementStarts.Contains(w.Value) && prevSignificant != ';'
                        && !(prevWord != null && NotAStart.Contains(prevWord) && prevSignificant == 'w'))
                    {
                        sb.Append(code, last, i - last).Append("; ");
                        last = i;
                    }
                    prevWord = w.Value;
                    prevSignificant = 'w';
                    i += w.Length;
                    continue;
                }
                if (c == '(') depth++;
                else if (c == ')') depth = Math.Max(0, depth - 1);
                if (!char.IsWhiteSpace(c)) { prevSignificant = c == ';' ? ';' : 'x'; if (c != LitOpen && !char.IsDigit(c) && c != LitClose) prevWord = null; }
                i++;
            }
            sb.Append(code, last, code.Length - last);
            return sb.ToString();
        }

        private static bool IsWordStart(char c) => char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$';

        private static readonly Regex TopClause = new Regex(
            @"\G(?<pre>\s+(?:distinct|all)\b)?\s+top\b\s*(?:\((?<n>[^()]*)\)|(?<n>@?[\w]+))", Opt);

        /// <summary>select [distinct] top N … → select [distinct] … limit N, the limit placed at the end of that
        /// select's statement, or just before the ')' that closes its subquery.</summary>
        private static string RewriteTop(string code)
        {
            // edits: (position, length to remove, text to insert), applied from the end
            var edits = new List<Tuple<int, int, string>>();
            var frames = new Stack<string>();   // pending limit of each paren level (null: none)
            frames.Push(null);
            for (int i = 0; i < code.Length;)
            {
                char c = code[i];
                if (c == '(') { frames.Push(null); i++; continue; }
                if (c == ')' || c == ';')
                {
                    string pending = frames.Pop();
                    if (pending != null) edits.Add(Tuple.Create(i, 0, " limit " + pending));
                    if (c == ';' || frames.Count == 0) frames.Push(null);
                    i++;
                    continue;
                }
                if (IsWordStart(c) && (i == 0 || !IsWordChar(code[i - 1])))
                {
                    var w = Word.Match(code, i);
                    int end = i + w.Length;
                    if (w.Value.Equals("select", StringComparison.OrdinalIgnoreCase))
                    {
                        var t = TopClause.Match(code, end);
                        if (t.Success)
                        {
                            string pending = frames.Pop();
                            if (pending != null) edits.Add(Tuple.Create(i, 0, "limit " + pending + "; "));
                            string n = t.Groups["n"].Value.Trim();
                            frames.Push(n);
                            edits.Add(Tuple.Create(end, t.Length, t.Groups["pre"].Value + " "));
                            i = end + t.Length;
                            continue;
                        }
                    }
                    i = end;
                    continue;
                }
                i++;
            }
            while (frames.Count > 0)
            {
                string pending = frames.Pop();
                if (pending != null) edits.Add(Tuple.Create(code.Length, 0, " limit " + pending));
            }
            if (edits.Count == 0) return code;
            edits.Sort((a, b) => b.Item1.CompareTo(a.Item1));
            var sb = new StringBuilder(code);
            foreach (var e in edits)
            {
                sb.Remove(e.Item1, e.Item2);
                sb.Insert(e.Item1, e.Item3);
            }
            return sb.ToString();
        }
    }
}
