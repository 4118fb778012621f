using System;
using System.Threading;

namespace JDBGeneral
{
    public static class JImportData
    {
        private static int _seq;

        /// <summary>
        /// 新记录主键: 单位编号 + 时间 + 序号
        /// </summary>
        public static string GetTableid(string dwid)
        {
            return dwid + DateTime.Now.ToString("yyMMddHHmmssfff") + (Interlocked.Increment(ref _seq) % 1000).ToString("000");
        }
    }
}
