/*
 * Holds fifteen strings and one list, dataSource, of LabItemReport items. nl, shsj and zxsj are
 * strings as well, so no parsing or date handling happens here.
 */
using System.Collections.Generic;

namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class hyjcReportJson
    {
        public string bbfl { get; set; }
        public string ch { get; set; }
        /// <summary>
        /// dataSource has no initializer, so it is null on a new instance. Create the list before
        /// adding items, and check for null before looping over it.
        /// </summary>
        public List<LabItemReport> dataSource { get; set; }
        public string jzksmc { get; set; }
        public string jzyy { get; set; }
        public string kh { get; set; }
        public string nl { get; set; }
        public string shsj { get; set; }
        public string shys { get; set; }
        public string title { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string yqmc { get; set; }
        public string zxsj { get; set; }
        public string zxys { get; set; }
        public string zyh { get; set; }
    }
}
