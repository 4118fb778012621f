/*
 * Shape of a row of dm_xtgl_yzdm, listing yzid in its Table attribute; every field but zt is text,
 * and none has a DefaultValue starting value, so unset text is null and zt is 0.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_yzdm
    /// </summary>
    [Table("dm_xtgl_yzdm", "yzid")]
    public class OrderCatalogItem
    {
        public string yhid { get; set; }
        public string yzid { get; set; }
        public string bzsm { get; set; }
        public string jcdd { get; set; }
        public string mc { get; set; }
        public string yzfl { get; set; }
        public string bbfl { get; set; }
        public string dwid { get; set; }
        public string jcbw { get; set; }
        public int zt { get; set; }
    }
}
