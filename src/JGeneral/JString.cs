/*
 * Static helpers for the web layer: JSON reply and grid strings, converting JSON and database
 * values with the sentinel DefaultValue constants, date and gestational age arithmetic, weight
 * targets, ID number checks, region code trimming, storing uploaded images and reading the request
 * body.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using eroStandComm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JGeneral
{
    /// <summary>
    /// 字符串与返回值处理
    /// </summary>
    public static class JString
    {
        /// <summary>
        /// 接口返回值 {"code":…,"msg":…,"名称":数据}, 数据为空时返回空串
        /// </summary>
        public static string CallBackCode(this string code, string msg, string name, string json)
        {
            // code and msg are escaped as JSON strings, while json is inserted as is and must
            // already be valid JSON: "0".CallBackCode("ok","data",null) gives
            // {"code":"0","msg":"ok","data":""}.
            return "{\"code\":" + JsonConvert.ToString(code) + ",\"msg\":" + JsonConvert.ToString(msg ?? string.Empty)
                + "," + JsonConvert.ToString(name) + ":" + (string.IsNullOrEmpty(json) ? "\"\"" : json) + "}";
        }

        /// <summary>
        /// 去掉消息中的引号和换行
        /// </summary>
        public static string ReplaceAll(this string value)
        {
            // "a\r\nb" becomes "a b": CR is dropped, LF becomes a space, and both quote marks are
            // removed.
            return value.Replace("\r", "").Replace("\n", " ").Replace("\"", "").Replace("'", "");
        }

        /// <summary>
        /// 新增为add, 修改为edit
        /// </summary>
        public static string boolToCzfs(this bool isNew)
        {
            return isNew ? "add" : "edit";
        }

        /// <summary>
        /// 把list的各项加入target
        /// </summary>
        public static void ArrayListConcat(ArrayList target, IEnumerable list)
        {
            foreach (object item in list)
            {
                target.Add(item);
            }
        }

        /// <summary>
        /// 前端传来的日期(yyyy-MM-dd…, 或 JavaScript 的 Date 字符串)转为本地时间
        /// </summary>
        public static DateTime GMTToLocal(string value)
        {
            DateTime d;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d;
            }
            // Matches the form weekday, month name, day, year, time, "GMT" and a ±hhmm offset, as
            // in JavaScript's Date string.
            Match m = Regex.Match(value, @"^\w{3} (\w{3} \d{1,2} \d{4} \d{2}:\d{2}:\d{2}) GMT([+-]\d{4})");
            if (m.Success)
            {
                DateTime utc = DateTime.ParseExact(m.Groups[1].Value, "MMM d yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                int offset = int.Parse(m.Groups[2].Value);
                // The offset is read as hhmm: +0800 is 800, so 8 hours and 0 minutes are
                // subtracted to reach UTC; −0530 adds 5 hours 30 minutes. The local zone's offset
                // is then added.
                return utc.AddHours(-offset / 100).AddMinutes(-offset % 100).Add(TimeZoneInfo.Local.GetUtcOffset(utc));
            }
            // This last try uses the current culture and throws FormatException when the text is
            // not a date.
            return Convert.ToDateTime(value);
        }

        public static string ToGMTString(DateTime value)
        {
            // Formats the value as it is, with no time zone conversion.
            return value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string ToObjStr(JToken value)
        {
            return value == null || value.Type == JTokenType.Null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// 空值(默认值)显示为空串
        /// </summary>
        public static string DefulteValue(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            // Each sentinel becomes an empty string; decimals use "0.##", so 12.50 shows as 12.5
            // and 3.456 as 3.46.
            if (value is DateTime) return (DateTime)value == DefaultValue.DefaultValueForNullDate ? string.Empty : ((DateTime)value).ToString("yyyy-MM-dd");
            if (value is int) return (int)value == DefaultValue.DefaultValueForInt ? string.Empty : value.ToString();
            if (value is decimal) return (decimal)value == DefaultValue.DefaultValueForDecimal ? string.Empty : ((decimal)value).ToString("0.##");
            if (value is byte) return (byte)value == DefaultValue.DefaultValueForByte ? string.Empty : value.ToString();
            return value.ToString();
        }

        /// <summary>
        /// JSON值转为T, 没有值时为defaultValue
        /// </summary>
        public static T GetValueOrDefault<T>(JToken value, T defaultValue)
        {
            // An empty string counts as missing for every T but string, so "" gives defaultValue
            // for int instead of a failed conversion; for string it is returned as "".
            if (value == null || value.Type == JTokenType.Null || (value.Type == JTokenType.String && (string)value == "" && typeof(T) != typeof(string)))
            {
                return defaultValue;
            }
            return value.ToObject<T>();
        }

        /// <summary>
        /// "名称":"值", (值为空时取默认)
        /// </summary>
        public static string ModelToJson(string name, string value, string defaultValue = "")
        {
            // Always ends with a comma, so the caller must remove the last one before closing the
            // object: ("a", null, "0") gives "a":"0",.
            return JsonConvert.ToString(name) + ":" + JsonConvert.ToString(string.IsNullOrEmpty(value) ? defaultValue : value) + ",";
        }

        /// <summary>
        /// 表格数据 {"total":行数,"rows":[…]}
        /// </summary>
        public static string DataTableToDataGrid(this DataTable dt)
        {
            // total is the row count of this table itself, not a count across pages.
            return "{\"total\":" + dt.Rows.Count + ",\"rows\":" + JsonConvert.SerializeObject(dt) + "}";
        }

        /// <summary>
        /// 分页数据(JImportData.JGetDataSet): 第一个表为本页, 第二个表为总行数
        /// </summary>
        public static string DataSetToDataGrid(DataSet ds)
        {
            // Unlike DataTableToDataGrid, total comes from the second table, the count of all
            // matching rows.
            return "{\"total\":" + ds.Tables[1].Rows[0][0] + ",\"rows\":" + JsonConvert.SerializeObject(ds.Tables[0]) + "}";
        }

        public static string JarrayToDataGrid(JArray arr)
        {
            return "{\"total\":" + arr.Count + ",\"rows\":" + arr.ToString(Formatting.None) + "}";
        }

        public static string DayOfWeek(DateTime date)
        {
            // Sunday is 0 in DayOfWeek, so it maps to 星期日 and Saturday (6) to 星期六.
            return "星期" + "日一二三四五六"[(int)date.DayOfWeek];
        }

        private static readonly Random _random = new Random();

        /// <summary>
        /// n位随机数字
        /// </summary>
        public static string GetRandom(int n)
        {
            // Random is not thread-safe, so one shared instance is used under a lock; the result
            // can start with 0, and n=0 gives "".
            lock (_random)
            {
                return string.Concat(Enumerable.Range(0, n).Select(i => _random.Next(10)));
            }
        }

        /// <summary>
        /// 孕周、年龄、天数: type yz 孕周("周+天", 整周), nl/age 年龄(周岁), day/dsy 天数
        /// </summary>
        public static void GetYzNlYl(string type, DateTime start, DateTime end, out string text, out int value, out string detail)
        {
            // Only calendar days count; end before start gives a negative count.
            int days = (end.Date - start.Date).Days;
            switch (type)
            {
                case "yz":
                    // 45 days give value 6, text "6+3" and 孕6周3天; 42 days give "6".
                    value = days / 7;
                    text = days % 7 == 0 ? value.ToString() : value + "+" + days % 7;
                    detail = "孕" + value + "周" + (days % 7 == 0 ? "" : days % 7 + "天");
                    break;
                case "nl":
                case "age":
                    // Whole years, less one if the birthday in the end year is not yet reached: a
                    // day before the 20th birthday gives 19.
                    value = end.Year - start.Year - (end.Date < start.Date.AddYears(end.Year - start.Year) ? 1 : 0);
                    text = value.ToString();
                    detail = value + "岁";
                    break;
                default:
                    // Every other type, day and dsy included, gives the plain day count.
                    value = days;
                    text = days.ToString();
                    detail = days + "天";
                    break;
            }
        }

        /// <summary>
        /// 目标体重: 孕前体重加孕期增重上限(按孕前BMI); type yz 按孕周(yzday, 足月40周)折算到当前
        /// </summary>
        public static decimal tgjcMbtz(decimal bmi, decimal yqtz, int yzday, string type)
        {
            // A missing or non-positive BMI or weight gives the decimal sentinel.
            if (bmi == DefaultValue.DefaultValueForDecimal || yqtz == DefaultValue.DefaultValueForDecimal || bmi <= 0 || yqtz <= 0)
            {
                return DefaultValue.DefaultValueForDecimal;
            }
            // Gain limit by pre-pregnancy BMI: under 18.5 is 16, under 24 is 14, under 28 is 11,
            // otherwise 9.
            decimal zz = bmi < 18.5m ? 16m : bmi < 24m ? 14m : bmi < 28m ? 11m : 9m;
            if (type == "yz")
            {
                // yzday is held to 0–40 and taken as a share of 40: BMI 22, weight 55, yzday 20
                // gives 14×20/40 = 7, so 62; without yz the target is 69.
                zz = zz * Math.Min(Math.Max(yzday, 0), 40) / 40m;
            }
            return Math.Round(yqtz + zz, 2);
        }

        private static readonly int[] IdCardWeight = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };

        /// <summary>
        /// 18位居民身份证号: 出生日期与校验位
        /// </summary>
        public static bool CheckIDCard18(string id)
        {
            if (id == null || !Regex.IsMatch(id, @"^\d{17}[\dXx]$"))
            {
                return false;
            }
            DateTime d;
            // Characters 7–14 must be a real date in yyyyMMdd form.
            if (!DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += (id[i] - '0') * IdCardWeight[i];
            }
            // The weighted sum of the first 17 digits modulo 11 picks the check character from the
            // string: remainder 0 needs '1', 2 needs 'X'; lowercase x is accepted.
            return "10X98765432"[sum % 11] == char.ToUpper(id[17]);
        }

        /// <summary>
        /// 15位居民身份证号: 出生日期(yyMMdd)
        /// </summary>
        public static bool CheckIDCard15(string id)
        {
            DateTime d;
            // The six-digit yyMMdd birth date is read as 19yy.
            return id != null && Regex.IsMatch(id, @"^\d{15}$")
                && DateTime.TryParseExact("19" + id.Substring(6, 6), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        /// <summary>
        /// 身份证号中的出生日期
        /// </summary>
        public static DateTime IdCardtoDate(string id)
        {
            // Any length other than 15 is read as 18 digits; invalid digits throw FormatException.
            string s = id.Length == 15 ? "19" + id.Substring(6, 6) : id.Substring(6, 8);
            return DateTime.ParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 行政级别名称
        /// </summary>
        public static string getXzjbMc(int xzjb)
        {
            switch (xzjb)
            {
                case 1: return "国家";
                case 2: return "省";
                case 3: return "市";
                case 4: return "县(区)";
                case 5: return "乡(镇、街道)";
                case 6: return "村(居委会)";
                // Levels outside 1–6 are returned as their number.
                default: return xzjb.ToString();
            }
        }

        /// <summary>
        /// 地区编码去掉末尾的0(按两位一级), 供 like 'xx%' 查询
        /// </summary>
        public static string ShorDqid(this string dqid)
        {
            if (string.IsNullOrEmpty(dqid)) return string.Empty;
            string s = dqid;
            // Trailing pairs of zeros are removed while more than two characters remain: "120000"
            // gives "12" and "123400" gives "1234", while "123000" gives "1230" because only whole
            // pairs go.
            while (s.Length > 2 && s.EndsWith("00"))
            {
                s = s.Substring(0, s.Length - 2);
            }
            return s;
        }

        /// <summary>
        /// 操作员级别(1国家 2省 3市 4县 5乡 6村, 同单位的xzjb)对应的地区编码: 保留该级的位数, 其余补0
        /// </summary>
        public static string GetRegionIdByLevel(int xzjb, string dqid)
        {
            // Digits kept per level, with index 0 unused: province 2, city 4, county 6, township
            // 9, village 12.
            int[] len = { 0, 0, 2, 4, 6, 9, 12 };
            if (string.IsNullOrEmpty(dqid) || xzjb < 1 || xzjb > 6) return dqid;
            int n = Math.Min(len[xzjb], dqid.Length);
            // Level 4 on "123456789012" gives "123456000000"; level 1 gives all zeros, and the
            // length never changes.
            return dqid.Substring(0, n).PadRight(dqid.Length, '0');
        }

        /// <summary>
        /// Base64图片写入站点的 Photo/目录, 返回其地址; 已是地址时原样返回
        /// </summary>
        public static string Base64toHttpUrl(HttpRequest request, string img, string id, string dybmc)
        {
            // Only data:image URIs are stored; null, empty or any other text comes back unchanged.
            if (string.IsNullOrEmpty(img) || !img.StartsWith("data:image"))
            {
                return img;
            }
            // Index 11 is just past "data:image/", so "data:image/png;base64,…" gives the
            // extension png.
            string ext = img.Substring(11, img.IndexOf(';') - 11);
            string dir = Path.Combine(HttpRuntime.AppDomainAppPath, "Photo", dybmc);
            Directory.CreateDirectory(dir);
            string name = id + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + ext;
            // Only the text after the first comma is decoded, and the millisecond time in the name
            // keeps uploads for the same id apart.
            File.WriteAllBytes(Path.Combine(dir, name), Convert.FromBase64String(img.Substring(img.IndexOf(',') + 1)));
            return request.Url.GetLeftPart(UriPartial.Authority) + HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/Photo/" + dybmc + "/" + name;
        }

        /// <summary>
        /// 请求体文本
        /// </summary>
        public static async Task<string> GetBodyInfo(HttpRequest request)
        {
            // The stream is rewound so the full body is read even if it was consumed earlier in
            // the request.
            request.InputStream.Position = 0;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return await reader.ReadToEndAsync();
            }
        }
    }
}
