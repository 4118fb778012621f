namespace Data2
{
    /// <summary>
    /// sj_photo_img
    /// </summary>
    [Table("sj_photo_img", "tjbmc", "tjid")]
    public class sj_photo_img
    {
        public string yhid { get; set; }
        public string tjbmc { get; set; }
        public string tjid { get; set; }
    }
}
