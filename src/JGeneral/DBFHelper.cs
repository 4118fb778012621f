/*
 * Writes a JSON array of records as a dBASE III table under the site's DBF/dwid folder and returns
 * its URL. Every value is first turned into GB2312 bytes so column widths can be measured; then
 * the 32-byte header, one 32-byte descriptor per column, the 0x0D terminator, the fixed-width
 * records and the 0x1A end mark are written in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Data2;
using DataAccess;
using JGeneral;
using JDBGeneral;
using AppInterFace;
using AppOpenIFS;
using AppSocket;
using eroStandComm;
using AppEtbj;
using AppPhoto;
namespace JGeneral
{
    public class DBFHelper
    {
        /// <summary>
        /// 分娩记录写成 dBASE III 文件(站点 DBF/单位/名称.dbf): 列取第一行的各项, 都为字符型(C), 宽度为最长值的字节数,
        /// 文字按 GB2312(代码页936); 返回文件的地址
        /// </summary>
        public static string FmjlDBFCreat(string dwid, string wjmc, JArray data, HttpRequest requst)
        {
            Encoding gbk = Encoding.GetEncoding(936);
            List<string> names = new List<string>();
            // Columns come only from the first item, so data must not be empty; keys found only in
            // later items are dropped, and missing ones are written as spaces.
            foreach (JProperty p in ((JObject)data[0]).Properties())
            {
                names.Add(p.Name);
            }
            List<byte[][]> rows = new List<byte[][]>();
            int[] width = new int[names.Count];
            foreach (JObject item in data)
            {
                byte[][] row = new byte[names.Count][];
                for (int i = 0; i < names.Count; i++)
                {
                    JToken value = item[names[i]];
                    row[i] = gbk.GetBytes(value == null || value.Type == JTokenType.Null ? "" : value.ToString());
                    // Width is the longest byte length in the column, at least 1 and at most 254,
                    // the largest size a one-byte width holds here; a column of empty values gets
                    // width 1.
                    width[i] = Math.Min(254, Math.Max(width[i], Math.Max(1, row[i].Length)));
                }
                rows.Add(row);
            }
            string dir = System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "DBF", dwid);
            System.IO.Directory.CreateDirectory(dir);
            // File.Create overwrites an existing file with the same name.
            using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(dir, wjmc + ".dbf"))))
            {
                DateTime now = DateTime.Now;
                w.Write((byte)0x03);
                // The date of last update takes years since 1900, then month and day.
                w.Write(new[] { (byte)(now.Year - 1900), (byte)now.Month, (byte)now.Day });
                w.Write(rows.Count);
                // Header length: 32 bytes plus 32 per column plus the terminator, so 3 columns
                // give 129.
                w.Write((short)(32 + 32 * names.Count + 1));
                // Record length is one deletion-flag byte plus all widths: widths 5, 10 and 2 give
                // 18.
                w.Write((short)(1 + width.Sum()));
                byte[] reserved = new byte[20];
                reserved[17] = 0x4D;
                w.Write(reserved);
                for (int i = 0; i < names.Count; i++)
                {
                    byte[] name = new byte[11];
                    byte[] ascii = Encoding.ASCII.GetBytes(names[i]);
                    // Field names keep at most 10 ASCII bytes, and the eleventh byte stays zero.
                    Array.Copy(ascii, name, Math.Min(10, ascii.Length));
                    w.Write(name);
                    w.Write((byte)'C');
                    w.Write(new byte[4]);
                    w.Write((byte)width[i]);
                    // Type C, four zero bytes, the width, then 15 zero bytes fill the 32-byte
                    // descriptor.
                    w.Write(new byte[15]);
                }
                w.Write((byte)0x0D);
                foreach (byte[][] row in rows)
                {
                    // A space flag marks the record as not deleted.
                    w.Write((byte)' ');
                    for (int i = 0; i < names.Count; i++)
                    {
                        byte[] field = Enumerable.Repeat((byte)' ', width[i]).ToArray();
                        // Values are padded with spaces to the column width, and longer ones are
                        // cut at the width.
                        Array.Copy(row[i], field, Math.Min(width[i], row[i].Length));
                        w.Write(field);
                    }
                }
                w.Write((byte)0x1A);
            }
            // The URL is built from the request's scheme and host plus the application path, so it
            // matches the folder written above.
            return requst.Url.GetLeftPart(UriPartial.Authority) + HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/DBF/" + dwid + "/" + wjmc + ".dbf";
        }
    }
}
