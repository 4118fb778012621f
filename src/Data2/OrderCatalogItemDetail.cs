/*
 * Shape of a row of dm_xtgl_yzdm_mx, whose Table attribute lists xmid and yzid, with yzid shared
 * with OrderCatalogItem. Its xmmc, ckbz, dw, xh and ywsx names reappear on LabOrderItem; xh starts
 * at DefaultValue.DefaultValueForInt and zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_yzdm_mx
    /// </summary>
    [Table("dm_xtgl_yzdm_mx", "xmid", "yzid")]
    public class OrderCatalogItemDetail
    {
        public string yhid { get; set; }
        public string xmid { get; set; }
        public string yzid { get; set; }
        public string xmmc { get; set; }
        public string ckbz { get; set; }
        public string dw { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public string ywsx { get; set; }
        public int zt { get; set; }
    }
}
