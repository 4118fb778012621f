namespace Data2
{
    /// <summary>
    /// dm_xtgl_zdlr
    /// </summary>
    [Table("dm_xtgl_zdlr", "sjid")]
    public class dm_xtgl_zdlr
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string zdlr { get; set; }
    }
}
