// Stand-in for SQL Server: an ADO.NET provider over SQLite translating the project's T-SQL.
// The built-in functions SQLite lacks or names otherwise, rewritten with their arguments (innermost first):
//   convert(date|datetime|varchar(n)|int|decimal…, x[, style 23/120/20/121/21/112/102/111/108])
//   cast(x as date|datetime)   dateadd(part, n, d)   datediff(part, a, b)   datepart(part, d)   year/month/day(d)
//   left(s, n)   right(s, n)   charindex(a, b[, start])   substring(s, a, b)   concat(a, b, …)
// and  a + b  joining strings (where an operand is a string literal, a string function or isnull(x, 'text'), or beside another ||) → a || b;
// date literals written in the culture's format ('2026/12/14 5:25:34') → 'yyyy-MM-dd HH:mm:ss.000' (as a bound value); "with (nolock)" dropped.
// Dates are text "yyyy-MM-dd HH:mm:ss.fff", as the command binds them and getdate() gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    public static partial class TSql
    {
        private static readonly HashSet<string> Rewritten = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "convert", "cast", "dateadd", "datediff", "datepart", "year", "month", "day", "left", "right", "charindex", "substring", "concat" };
        /// <summary>
        /// The nolock hint is removed, so SQLite reads only committed data, unlike SQL Server,
        /// where with (nolock) reads uncommitted rows.
        /// </summary>
        private static readonly Regex NoLock = new Regex(@"\bwith\s*\(\s*nolock\s*\)", RegexOptions.IgnoreCase);
        private const string DateFormat = "'%Y-%m-%d %H:%M:%f'";

        /// <summary>Rewrites the calls of Rewritten (their arguments first).</summary>
        private static string RewriteCalls(string code, List<string> lits)
        {
            code = NoLock.Replace(code, "");
            var sb = new StringBuilder(code.Length);
            int i = 0;
            while (i < code.Length)
            {
                char c = code[i];
                if (IsWordStart(c) && (i == 0 || !IsWordChar(code[i - 1])))
                {
                    var w = Word.Match(code, i);
                    int j = i + w.Length, k = j;
                    while (k < code.Length && char.IsWhiteSpace(code[k])) k++;
                    bool prevDot = sb.Length > 0 && sb[sb.Length - 1] == '.';
                    if (k < code.Length && code[k] == '(' && Rewritten.Contains(w.Value) && !prevDot)
                    {
                        int close = Close(code, k);
                        if (close > 0)
                        {
                            var args = SplitArgs(code.Substring(k + 1, close - k - 1)).Select(a => RewriteCalls(a, lits).Trim()).ToList();
                            string r = Call(w.Value.ToLowerInvariant(), args, lits);
                            if (r != null)
                            {
                                sb.Append(r);
                                i = close + 1;
                                continue;
                            }
                        }
                    }
                    sb.Append(w.Value);
                    i = j;
                    continue;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        private static List<string> SplitArgs(string s)
        {
            var parts = new List<string>();
            int depth = 0, last = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { parts.Add(s.Substring(last, i - last)); last = i + 1; }
            }
            parts.Add(s.Substring(last));
            return parts;
        }

        private static string Strftime(List<string> lits, string format, string x)
        {
            return "strftime(" + Add(lits, "'" + format + "'") + ", " + x + ")";
        }

        private static string Int(List<string> lits, string format, string x)
        {
            return "cast(" + Strftime(lits, format, x) + " as integer)";
        }

        private static string Call(string name, List<string> a, List<string> lits)
        {
            switch (name)
            {
                case "convert":
                {
                    string type = a[0].ToLowerInvariant().Replace(" ", "");
                    string x = a[1];
                    if (type == "date") return "date(" + x + ")";
                    // The value passes through unparsed, so text that is not a date stays as it
                    // is, where SQL Server raises a conversion error.
                    if (type.StartsWith("datetime") || type == "smalldatetime") return "(" + x + ")";
                    if (type.Contains("char") || type == "text")
                    {
                        // Without a style the stored text is kept, whereas SQL Server's default
                        // style writes a month name; styles not listed below, such as 101, are
                        // ignored the same way.
                        string r = "cast(" + x + " as text)";
                        if (a.Count > 2)
                        {
                            switch (a[2].Trim())
                            {
                                case "23": r = Strftime(lits, "%Y-%m-%d", x); break;
                                case "20": case "120": r = Strftime(lits, "%Y-%m-%d %H:%M:%S", x); break;
                                case "21": case "121": r = Strftime(lits, "%Y-%m-%d %H:%M:%f", x); break;
                                case "112": r = Strftime(lits, "%Y%m%d", x); break;
                                case "102": r = Strftime(lits, "%Y.%m.%d", x); break;
                                case "111": r = Strftime(lits, "%Y/%m/%d", x); break;
                                case "8": case "108": r = Strftime(lits, "%H:%M:%S", x); break;
                            }
                        }
                        // Without a length nothing is cut, whereas SQL Server's convert treats a
                        // varchar with no length as 30 characters.
                        Match len = Regex.Match(type, @"\((\d+)\)");
                        return len.Success ? "substr(" + r + ", 1, " + len.Groups[1].Value + ")" : r;
                    }
                    // SQLite turns text that is not a number into its leading digits or 0, where
                    // SQL Server raises an error.
                    if (type.Contains("int") || type == "bit") return "cast(" + x + " as integer)";
                    // These become floating-point real, so the exact fixed scale of SQL Server's
                    // decimal and money is lost.
                    if (type.StartsWith("decimal") || type.StartsWith("numeric") || type == "float" || type == "real" || type == "money")
                        return "cast(" + x + " as real)";
                    return null;
                }
                case "cast":
                {
                    Match m = Regex.Match(a[0], @"^(?<x>.*)\s+as\s+(?<t>\w+)\s*(?:\([^()]*\))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!m.Success) return null;
                    string t = m.Groups["t"].Value.ToLowerInvariant();
                    if (t == "date") return "date(" + m.Groups["x"].Value + ")";
                    if (t == "datetime" || t == "smalldatetime") return "(" + m.Groups["x"].Value + ")";
                    return "cast(" + a[0] + ")";
                }
                case "dateadd":
                {
                    string unit;
                    string n = "(" + a[1] + ")";
                    switch (a[0].Trim().ToLowerInvariant())
                    {
                        case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": case "weekday": case "dw": unit = " days"; break;
                        case "week": case "wk": case "ww": unit = " days"; n = "(" + a[1] + ")*7"; break;
                        case "month": case "mm": case "m": unit = " months"; break;
                        case "quarter": case "qq": case "q": unit = " months"; n = "(" + a[1] + ")*3"; break;
                        case "year": case "yy": case "yyyy": unit = " years"; break;
                        case "hour": case "hh": unit = " hours"; break;
                        case "minute": case "mi": case "n": unit = " minutes"; break;
                        case "second": case "ss": case "s": unit = " seconds"; break;
                        default: return null;
                    }
                    // Month steps follow SQLite, which carries an overflowing day forward (Jan 31
                    // plus one month gives Mar 3 outside leap years), where SQL Server clamps to
                    // the month's last day.
                    return "strftime(" + Add(lits, DateFormat) + ", " + a[2] + ", " + n + " || " + Add(lits, "'" + unit + "'") + ")";
                }
                case "datediff":
                {
                    string x = a[1], y = a[2];
                    switch (a[0].Trim().ToLowerInvariant())
                    {
                        case "day": case "dd": case "d":
                            return "cast(julianday(date(" + y + ")) - julianday(date(" + x + ")) as integer)";
                        case "week": case "wk": case "ww":
                            // Weeks are whole days divided by 7, whereas SQL Server counts Sunday
                            // boundaries crossed: from a Saturday to the next day, Sunday, gives 1
                            // there and 0 here.
                            return "cast((julianday(date(" + y + ")) - julianday(date(" + x + "))) / 7 as integer)";
                        case "month": case "mm": case "m":
                            return "((" + Int(lits, "%Y", y) + " * 12 + " + Int(lits, "%m", y) + ") - (" + Int(lits, "%Y", x) + " * 12 + " + Int(lits, "%m", x) + "))";
                        case "year": case "yy": case "yyyy":
                            return "(" + Int(lits, "%Y", y) + " - " + Int(lits, "%Y", x) + ")";
                        case "hour": case "hh":
                            return "cast(round((julianday(" + Strftime(lits, "%Y-%m-%d %H:00:00", y) + ") - julianday(" + Strftime(lits, "%Y-%m-%d %H:00:00", x) + ")) * 24) as integer)";
                        case "minute": case "mi": case "n":
                            return "cast(round((julianday(" + Strftime(lits, "%Y-%m-%d %H:%M:00", y) + ") - julianday(" + Strftime(lits, "%Y-%m-%d %H:%M:00", x) + ")) * 1440) as integer)";
                        case "second": case "ss": case "s":
                            return "cast(round((julianday(" + Strftime(lits, "%Y-%m-%d %H:%M:%S", y) + ") - julianday(" + Strftime(lits, "%Y-%m-%d %H:%M:%S", x) + ")) * 86400) as integer)";
                        default: return null;
                    }
                }
                case "datepart":
                {
                    switch (a[0].Trim().ToLowerInvariant())
                    {
                        case "year": case "yy": case "yyyy": return Int(lits, "%Y", a[1]);
                        case "month": case "mm": case "m": return Int(lits, "%m", a[1]);
                        case "day": case "dd": case "d": return Int(lits, "%d", a[1]);
                        case "hour": case "hh": return Int(lits, "%H", a[1]);
                        case "minute": case "mi": case "n": return Int(lits, "%M", a[1]);
                        // %w gives 0 for Sunday, so Sunday is 1 as under DATEFIRST 7; a SET
                        // DATEFIRST is not followed.
                        case "weekday": case "dw": return "(" + Int(lits, "%w", a[1]) + " + 1)";
                        // Other parts, such as second or quarter, leave the datepart call
                        // unchanged, and SQLite has no such function.
                        default: return null;
                    }
                }
                case "year": return Int(lits, "%Y", a[0]);
                case "month": return Int(lits, "%m", a[0]);
                case "day": return Int(lits, "%d", a[0]);
                case "left": return "substr(" + a[0] + ", 1, " + a[1] + ")";
                case "right": return "substr(" + a[0] + ", -(" + a[1] + "))";
                // A negative start counts from the end in SQLite, while SQL Server counts it
                // before the first character.
                case "substring": return "substr(" + string.Join(", ", a) + ")";
                case "charindex":
                    // instr compares case-sensitively, unlike charindex under SQL Server's usual
                    // case-insensitive collations.
                    if (a.Count < 3) return "instr(" + a[1] + ", " + a[0] + ")";
                    return "(case when instr(substr(" + a[1] + ", " + a[2] + "), " + a[0] + ") > 0 then instr(substr(" + a[1] + ", " + a[2] + "), " + a[0] + ") + (" + a[2] + ") - 1 else 0 end)";
                case "concat": return "(" + string.Join(" || ", a.Select(x => "ifnull(" + x + ", " + Add(lits, "''") + ")")) + ")";
            }
            return null;
        }

        // ---- a + b joining strings ----

        private static readonly HashSet<string> StringFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "substr", "replace", "ltrim", "rtrim", "trim", "upper", "lower", "strftime", "date" };

        /// <summary>Turns '+' into '||' where an operand is a string (literal, string function, cast as text) or joined by ||.</summary>
        private static string JoinStrings(string code, List<string> lits)
        {
            var sb = new StringBuilder(code);
            bool changed = true;
            while (changed)
            {
                changed = false;
                string s = sb.ToString();
                int depth = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    if (c != '+') continue;
                    int l = OperandStart(s, i);
                    int r = OperandEnd(s, i);
                    if (l < 0 || r < 0) continue;
                    string left = s.Substring(l, i - l).Trim(), right = s.Substring(i + 1, r - i - 1).Trim();
                    if (IsNumber(left) || IsNumber(right)) continue;
                    // Where neither operand is seen as text, such as two text columns, '+' stays
                    // and SQLite adds them as numbers instead of joining them.
                    bool joined = Stringy(left, lits) || Stringy(right, lits)
                        || s.Substring(0, l).TrimEnd().EndsWith("||") || s.Substring(r).TrimStart().StartsWith("||");
                    if (!joined) continue;
                    sb.Remove(i, 1).Insert(i, "||");
                    changed = true;
                    break;
                }
            }
            return sb.ToString();
        }

        private static bool IsNumber(string s) => Regex.IsMatch(s, @"^-?\d+(\.\d+)?$");

        private static bool Stringy(string operand, List<string> lits)
        {
            Match lit = Regex.Match(operand, "^" + Lit + "$");
            if (lit.Success) return lits[int.Parse(operand.Substring(1, operand.Length - 2), CultureInfo.InvariantCulture)].StartsWith("'");
            Match fn = Regex.Match(operand, @"^(\w+)\s*\(");
            if (fn.Success && StringFunctions.Contains(fn.Groups[1].Value)) return true;
            if (fn.Success && fn.Groups[1].Value.Equals("cast", StringComparison.OrdinalIgnoreCase)
                && Regex.IsMatch(operand, @"\bas\s+(n?var)?char\b|\bas\s+text\b", RegexOptions.IgnoreCase)) return true;
            if (operand.StartsWith("(") && operand.Contains("||")) return true;
            // isnull(x, 'text'): a string
            Match orText = Regex.Match(operand, @"^(?:ifnull|isnull)\s*\(.*,\s*(" + Lit + @")\s*\)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (orText.Success) return Stringy(orText.Groups[1].Value, lits);
            return false;
        }

        /// <summary>Start of the operand left of the '+' at i (a literal, name, number, call or parenthesis), or -1.</summary>
        private static int OperandStart(string s, int i)
        {
            int j = i - 1;
            while (j >= 0 && char.IsWhiteSpace(s[j])) j--;
            if (j < 0) return -1;
            if (s[j] == ')')
            {
                int depth = 0;
                for (; j >= 0; j--)
                {
                    if (s[j] == ')') depth++;
                    else if (s[j] == '(' && --depth == 0) break;
                }
                if (j < 0) return -1;
                int k = j - 1;
                while (k >= 0 && char.IsWhiteSpace(s[k])) k--;
                int w = k;
                while (w >= 0 && IsWordChar(s[w])) w--;
                return w < k ? w + 1 : j;
            }
            if (s[j] == LitClose) { int o = s.LastIndexOf(LitOpen, j); return o; }
            int e = j;
            while (j >= 0 && (IsWordChar(s[j]) || s[j] == '.')) j--;
            return j < e ? j + 1 : -1;
        }

        /// <summary>End (exclusive) of the operand right of the '+' at i, or -1.</summary>
        private static int OperandEnd(string s, int i)
        {
            int j = i + 1;
            while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
            if (j >= s.Length) return -1;
            if (s[j] == LitOpen) { int c = s.IndexOf(LitClose, j); return c + 1; }
            if (s[j] == '(') { int c = Close(s, j); return c < 0 ? -1 : c + 1; }
            int st = j;
            while (j < s.Length && (IsWordChar(s[j]) || s[j] == '.')) j++;
            if (j == st) return -1;
            int k = j;
            while (k < s.Length && char.IsWhiteSpace(s[k])) k++;
            if (k < s.Length && s[k] == '(') { int c = Close(s, k); return c < 0 ? -1 : c + 1; }
            return j;
        }

        // ---- date literals ----

        private static readonly Regex CultureDate = new Regex(
            @"^'(\d{4})[/-](\d{1,2})[/-](\d{1,2})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2}))?)?'$");

        private static void NormalizeDates(List<string> lits)
        {
            for (int i = 0; i < lits.Count; i++)
            {
                lits[i] = NormalizeDate(lits[i]);
            }
        }

        /// <summary>A literal '2026/12/14 5:25:34' as '2026-12-14 05:25:34.000'; other literals as they are (also exec's arguments).</summary>
        internal static string NormalizeDate(string literal)
        {
            Match m = CultureDate.Match(literal);
            if (!m.Success) return literal;
            // Every literal of this shape is rewritten, even one meant as plain text, and month
            // and day are not range-checked, so a month of 13 passes.
            string d = m.Groups[1].Value + "-" + m.Groups[2].Value.PadLeft(2, '0') + "-" + m.Groups[3].Value.PadLeft(2, '0');
            if (m.Groups[4].Success)
                d += " " + m.Groups[4].Value.PadLeft(2, '0') + ":" + m.Groups[5].Value + ":" + (m.Groups[6].Success ? m.Groups[6].Value : "00") + ".000";
            return "'" + d + "'";
        }
    }
}
