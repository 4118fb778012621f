namespace Data2
{
    /// <summary>
    /// sj_photo_yzjl
    /// </summary>
    [Table("sj_photo_yzjl", "tjbmc", "tjid")]
    public class sj_photo_yzjl
    {
        public string yhid { get; set; }
        public string tjbmc { get; set; }
        public string tjid { get; set; }
    }
}
