namespace Data2
{
    /// <summary>
    /// dm_xtgl_yzdm_mx
    /// </summary>
    [Table("dm_xtgl_yzdm_mx", "mxid", "yzid")]
    public class OrderCatalogItemDetail
    {
        public string yhid { get; set; }
        public string mxid { get; set; }
        public string yzid { get; set; }
        public string xmmc { get; set; }
    }
}
